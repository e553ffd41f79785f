/*
 * Lists the saved custom maps as buttons and keeps one of them as the current map. It loads the
 * current map behind a squash animation, and adds, renames, deletes and saves maps through
 * GameDataManager. UpdateContent rebuilds the buttons and the name-to-button dictionary from
 * storage. ChangeMap sets the current name, disables that map's button, loads the map and clears
 * undo history. Awake opens the first map, or creates one when none exist, so a current map is
 * always chosen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace TankMission
{
	/// <summary>
	/// 自定义地图界面内容
	/// </summary>
	public class CustomMapContent : MonoBehaviour
	{
		/// <summary>
		/// 地图列表下拉栏的预制体
		/// </summary>
		public GameObject mapItemPrefab;
		public UndoRedoManager undoRedoManager;
		public ConstructionManager constructionManager;
		public InputField mapNameInputField;
		public Button addMapButton;
		/// <summary>
		/// 当前选择的地图的名称
		/// </summary>
		[SerializeField]
		private string currentMapName = "null";
		/// <summary>
		/// 所有自定义地图
		/// </summary>
		private List<string> customMaps;
		/// <summary>
		/// Keyed by map name. RenameMap moves entries to the new key.
		/// </summary>
		private Dictionary<string, Button> buttons = new Dictionary<string, Button>();//地图名称，地图按钮
		private GameMapManager gameManager;
		private GameObject objectParent;
		/// <summary>
		/// Items are stacked itemDistance apart, starting itemOffsetY below the top.
		/// </summary>
		private float itemOffsetY = 5;
		//自定义地图项偏移量
		private float itemDistance = 70;
		//地图变换动画时间
		private float changeMapDuration = 0.3f;

		private MapType mapType;


		private void Awake()
		{
			gameManager = GameMapManager.GetInstance();
			objectParent = gameManager.objectParent;
			InitChangeMapAnimation();
			UpdateContent();

			// Makes sure a map is selected from the start.
			if (customMaps.Count > 0)
			{
				ChangeMap(customMaps[0]);
			}
			else
			{
				AddMap();
			}
		}

		private void Update()
		{
			// With more than two maps and no reward ad available, the add button is disabled. For
			// example, with 3 maps and no ad it cannot be used.
			if (customMaps.Count > 2 && !AdManager.Instance.hasRewardAd)
			{
				addMapButton.interactable = false;
			}
			else
			{
				addMapButton.interactable = true;
			}
		}

		private void OnDisable()
		{
			// Jumps objectParent back to its starting scale, so a squash that is half played does
			// not remain.
			objectParent.transform.DORewind(true);
		}

		/// <summary>
		/// 更新自定义地图列表
		/// </summary>
		public void UpdateContent()
		{
			//先清除所有的自定义地图列表项
			var cusMapItems = GameObject.FindGameObjectsWithTag("CustomMapItem");
			// Old items are found by tag, so the item prefab must carry that tag. Destroy takes
			// effect only at the end of the frame.
			foreach (var item in cusMapItems)
			{
				Destroy(item);
			}

			buttons.Clear();
			//获取目录下所有的自定义地图
			customMaps = GameDataManager.GetMapList(mapType);

			//实例化地图列表项
			for (int i = 0; i < customMaps.Count; i++)
			{
				var item = Instantiate(mapItemPrefab, transform);
				var button = item.GetComponent<Button>();
				var mapName = customMaps[i];
				button.GetComponentInChildren<Text>().text = mapName;
				// mapName is declared inside the loop, so each button opens its own map.
				button.onClick.AddListener(delegate
				{
					ChangeMap(mapName);
				});

				buttons.Add(mapName, button);
				var itemRect = item.GetComponent<RectTransform>();
				var pos = itemRect.anchoredPosition;
				// Item i sits at y = -70i - 5. For example, the third item is at -145.
				pos.y = -itemDistance * i - itemOffsetY;
				itemRect.anchoredPosition = pos;
			}

			//设置自定义地图列表的内容大小

			this.rectTransform().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (customMaps.Count + 1) * itemDistance);
			// The list height is (count + 1) × 70, for example 280 for 3 maps, and the list
			// scrolls back to the top.
			this.rectTransform().DOAnchorPosY(0, changeMapDuration);
		}

		public string GetCurrentMapName()
		{
			return currentMapName;
		}

		public int GetCustomMapCount()
		{
			return customMaps.Count;
		}

		/// <summary>
		/// 改变显示的地图
		/// </summary>
		/// <param name="name"></param>
		public void ChangeMap(string name)
		{
			currentMapName = name;
			mapNameInputField.text = name;
			SetItemInteractable();
			var map = GameDataManager.GetMap(name, mapType);
			StartCoroutine(LoadMapWithAnimation(map));
			// Skipped when no UndoRedoManager is assigned.
			if (undoRedoManager)
			{
				undoRedoManager.ClearOperates();
			}
		}

		//添加地图
		public void AddMap()
		{
			//找出一个名称不重复且最小的编号
			var mapName = "自定义 0";
			// Picks the smallest unused number. For example, with suffixes 0 and 1 taken, the loop
			// ends at 2.
			int index = 0;
			while (customMaps.Contains(mapName))
			{
				mapName = "自定义 " + ++index;
			}

			//保存一张空地图
			GameDataManager.SaveMap(new MapElement[Config.MAP_LENGTH, Config.MAP_LENGTH], mapName, mapType);
			// The list is rebuilt first so the new map is in customMaps and has a button before
			// ChangeMap runs.
			UpdateContent();
			//跳转到新添加的地图
			ChangeMap(mapName);
		}

		//删除地图
		public bool DeleteMap()
		{
			//至少要存在一张自定义地图
			if (customMaps.Count > 1)
			{
				// Deletes the current map, rebuilds the list and opens the first map left. The
				// method returns false and deletes nothing when only one map exists.
				GameDataManager.DeleteMap(currentMapName, mapType);
				UpdateContent();
				ChangeMap(customMaps[0]);
				return true;
			}

			return false;
		}

		/// <summary>
		/// 修改自定义地图的名称
		/// </summary>
		/// <param name="newName"></param>
		/// <returns></returns>
		public bool RenameMap(string newName)
		{
			// A name that already exists is refused and false is returned, so the file and buttons
			// stay unchanged and the field shows the current name again.
			if (!customMaps.Contains(newName))
			{
				//文件重命名
				GameDataManager.ChangeMapName(currentMapName, newName, mapType);
				//按钮复制
				var oldName = currentMapName;
				// The existing button is reused: its label, listener and dictionary key move to
				// the new name, and the list entry is replaced in place, so the order is kept.
				var oldButton = buttons[oldName];
				oldButton.GetComponentInChildren<Text>().text = newName;
				oldButton.onClick.RemoveAllListeners();
				buttons.Remove(oldName);
				oldButton.onClick.AddListener(delegate
				{
					ChangeMap(newName);
				});
				buttons.Add(newName, oldButton);
				customMaps[customMaps.IndexOf(oldName)] = newName;
				currentMapName = newName;
				mapNameInputField.text = newName;
				return true;
			}

			mapNameInputField.text = currentMapName;
			return false;
		}

		/// <summary>
		/// 将当前地图保存
		/// </summary>
		public void SaveMap()
		{
			GameDataManager.SaveMap(gameManager.currentMap, currentMapName, mapType);
		}

		//设置其他项可以交互，该项不可交互
		private void SetItemInteractable()
		{
			var list = transform.GetComponentsInChildren<Button>();
			foreach (var button in list)
			{
				var text = button.GetComponentInChildren<Text>();
				// Buttons are matched to the current map by their label text.
				if (text.text == currentMapName)
				{
					button.interactable = false;
				}
				else
				{
					button.interactable = true;
				}
			}
		}

		//初始化改变地图动画
		private void InitChangeMapAnimation()
		{
			// Existing tweens are killed first. The squash to y-scale 0 is then built once, paused
			// and kept alive, and LoadMapWithAnimation plays it forward and backward.
			objectParent.transform.DOKill();
			objectParent.transform.DOScaleY(0, changeMapDuration).SetAutoKill(false).SetEase(Ease.InBounce).Pause();
		}

		//用动画加载地图
		private IEnumerator LoadMapWithAnimation(MapElement[,] map)
		{
			objectParent.transform.DOPlayForward();
			// Waits the 0.3 s squash, so the new map loads while objectParent is flat before it
			// springs back.
			yield return new WaitForSeconds(changeMapDuration);
			gameManager.LoadMap(map);
			objectParent.transform.DOPlayBackwards();
		}
	}
}
