/*
 * Coordinates the map editor. It builds a 13 × 13 set of cell objects, switches between map
 * selection and editing, and turns a tapped cell into a create, rotate or delete operation for
 * UndoRedoManager. The Tweening coroutine keeps isTweening set for tweenTime, which is twice the
 * panel duration. During that time Escape and the edit and finish buttons do nothing, so state
 * changes cannot overlap panel animations. Finishing an edit hides the grid, sends the camera back
 * to its start and disables it once it arrives, and saves the map through CustomMapContent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TankMission
{
	public class ConstructionManager : MonoBehaviour
	{
		public GameObject gridPrefab;
		public Button createButton;
		public Button deleteButton;
		public UndoRedoManager undoRedoManager;
		public ConstructionCameraManager constructionCameraManager;
		public ConstructionCanvasAnimation constructionCanvasAnimation;
		public ObjectList objectList;
		public CustomMapContent customMapContent;
		public Operate selectingOperate;
		public GameObject confirmDeletePanel;

		/// <summary>
		/// A static array indexed [row, col] and filled by InstantiateGrids.
		/// </summary>
		public static ConstructionGrid[,] grids = new ConstructionGrid[Config.MAP_LENGTH, Config.MAP_LENGTH];
		//地图管理类
		private GameMapManager gameMapManager;
		private GameObject gridsParent;
		//当前操作方向
		private Rotation tempRotation = Rotation.A;
		//是否编辑中
		private bool isEditing = false;
		private bool isTweening = false;
		private float tweenTime = 1f;

		private void Awake()
		{
			gameMapManager = GameMapManager.GetInstance();
		}

		private void Start()
		{
			InstantiateGrids();
			// For example, a panel duration of 0.2 blocks input for 0.4 seconds, which also covers
			// the panels' first slide-in at start.
			tweenTime = constructionCanvasAnimation.animationDuration * 2;
			StartCoroutine(Tweening());
		}

		private void Update()
		{
			if (isTweening)
			{
				return;
			}

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (isEditing)
				{
					OnFinishEditButtonClick();
					StartCoroutine(Tweening());
				}
				else
				{
					OnReturnButton();
				}
			}
		}

		private System.Collections.IEnumerator Tweening()
		{
			float timer = 0;

			while (timer < tweenTime)
			{
				// The flag is set again on every frame, so while any Tweening run is still
				// counting, the flag is true again on the next frame even if an earlier run has
				// cleared it.
				isTweening = true;
				timer += Time.deltaTime;
				yield return null;
			}

			isTweening = false;
		}

		//实例化所有的网格
		private void InstantiateGrids()
		{
			gridsParent = new GameObject("GridsParent");
			// The parent starts inactive, so the cells stay hidden until editing begins.
			gridsParent.SetActive(false);
			for (int i = 0; i < Config.MAP_LENGTH; i++)
			{
				for (int j = 0; j < Config.MAP_LENGTH; j++)
				{
					var grid = Instantiate(gridPrefab, gridsParent.transform);
					// Each cell is centred in its square. For example, (0, 0) is at (1.25, 0,
					// 1.25) and (12, 12) is at (31.25, 0, 31.25).
					grid.transform.position = Tools.GetPosition(i, j);
					grid.name = i + ", " + j + "_Grid";
					var constructionGrid = grid.GetComponent<ConstructionGrid>();
					constructionGrid.row = i;
					constructionGrid.col = j;
					grids[i, j] = constructionGrid;
				}
			}
		}

		//编辑按钮点击
		public void OnEditButtonClick()
		{
			if (isTweening)
			{
				return;
			}

			isEditing = true;
			StartCoroutine(Tweening());

			constructionCanvasAnimation.ChangeState(true);
			gridsParent.SetActive(true);
			constructionCameraManager.enabled = true;
			// Cleared so that the first tap after entering edit mode only focuses and zooms.
			constructionCameraManager.hasFirstClick = false;
		}

		//完成按钮点击
		public void OnFinishEditButtonClick()
		{
			if (isTweening)
			{
				return;
			}

			isEditing = false;
			StartCoroutine(Tweening());

			constructionCanvasAnimation.ChangeState(false);
			gridsParent.SetActive(false);
			constructionCameraManager.ResetPosAndSize();
			// Runs on this component and disables the camera manager once it reaches its start
			// position.
			StartCoroutine(constructionCameraManager.SetDisable());

			customMapContent.SaveMap();
		}

		//清除按钮点击
		public void OnDeleteAllButtonClick()
		{
			undoRedoManager.AddOperate(new DeleteAllOperate());
		}

		//点击摄像机聚焦的格子
		public void OperateObject(int row, int col)
		{
			// Create and Rotate share one path, and the cell's content decides which action
			// happens.
			switch (selectingOperate)
			{
				case Operate.Create:
				case Operate.Rotate:
					CreateOrRotate(row, col);
					break;
				case Operate.Delete:
					Delete(row, col);
					break;
			}
		}

		//创建或者旋转
		private void CreateOrRotate(int row, int col)
		{
			//如果格子有物体则旋转操作
			if (gameMapManager.currentMap[row, col].type != ObjectType.Empty)
			{
				// An occupied cell is rotated in either mode. tempRotation then moves to the next
				// of four rotations, so the next created object uses it.
				undoRedoManager.AddOperate(new RotateOperate(row, col));
				tempRotation = Tools.GetNextRotation(tempRotation);
			}
			else
			{
				// An empty cell receives the object selected in the list, with the current
				// rotation.
				var mapElement = new MapElement
				{
					type = objectList.selectingObject.objectType,
					rotation = tempRotation,
				};
				undoRedoManager.AddOperate(new CreateOperate(mapElement, row, col));
			}
		}

		//删除
		private void Delete(int row, int col)
		{
			// Tapping an empty cell in delete mode records no operation.
			if (gameMapManager.currentMap[row, col].type == ObjectType.Empty)
			{
				return;
			}

			undoRedoManager.AddOperate(new DeleteOperate(row, col));
		}

		//编辑按钮
		public void OnCreateButton()
		{
			createButton.interactable = false;
			deleteButton.interactable = true;
			selectingOperate = Operate.Create;

			constructionCanvasAnimation.ShowEditDownPanel();
		}

		//删除按钮
		public void OnDeleteButton()
		{
			deleteButton.interactable = false;
			createButton.interactable = true;
			selectingOperate = Operate.Delete;

			constructionCanvasAnimation.HideEditDownPanel();
		}

		public void OnCustomMapNameEndEdit(string name)
		{
			customMapContent.RenameMap(name);
		}

		public void OnAddCustomMapButtonClick()
		{
			AdManager.Instance.ShowRewardAd();
			customMapContent.AddMap();
		}

		public void OnDeleteCustomMapButtonClick()
		{
			confirmDeletePanel.SetActive(true);
		}

		public void OnConfimDeletButton()
		{
			// DeleteMap does nothing when only one map exists. The panel closes either way.
			customMapContent.DeleteMap();
			confirmDeletePanel.SetActive(false);
		}

		public void OnCancelDeleteButton()
		{
			confirmDeletePanel.SetActive(false);
		}

		//返回
		public void OnReturnButton()
		{
			// The map is cleared before the panels slide out and the start scene is loaded.
			gameMapManager.ClearMap();
			constructionCanvasAnimation.OnReturn(GameSceneManager.Instance.LoadStartScene);
		}

		/// <summary>
		/// 1P开始游戏按钮点击
		/// </summary>
		public void On1PlayerButton()
		{
			GameSceneManager.Instance.LoadFightScene(customMapContent.GetCurrentMapName(), MapType.Custom);
		}
	}
}
