/*
 * Drives a horizontal picker of 3D items arranged in groups. Init lines the items up in one row
 * along local x and sizes a UI content rect to match, using a pixels-per-unit factor. An item
 * becomes selected when it enters the select trigger. It then leaves the row, loses its collider,
 * and, while the panel is shown, spins and eases toward a display pose. Choosing a group scrolls
 * the content rect toward that group's first item, with the select trigger off until the scroll
 * arrives. Panel animation callbacks toggle the shown state.
 */
using UnityEngine;

namespace TankMission
{
	public class ObjectList : MonoBehaviour 
	{
		public UIObject selectingObject;
		public UIObjectGroup.GroupType selectingGroupType;
		public UIObjectGroup[] groups;

		public RectTransform contentRect;
		public Transform selectTrigger;
		public Transform UI_Camera;

		/// <summary>
		/// OBJECTS_SPACE is the local x gap between neighbouring items; with SHOW_OBJECTS_COUNT it
		/// gives the visible row length in world units.
		/// </summary>
		const float OBJECTS_SPACE = 5;
		const int SHOW_OBJECTS_COUNT = 7;

		Vector2 contentTargetPos;
		Vector3 selectingObjectPosition;

        private float UI_PanelHalfWidth;
		private float posScale;
		private bool moving;
		private Collider selectTriggerCollider;

		public float rotateSpeed = 8f;
		public float showSpeed = 8f;
		public float changeSelectSpeed = 1000;

		Vector3 showScale = new Vector3 (1.5f, 1.5f, 1.5f);
		Quaternion objectRotation = Quaternion.Euler (new Vector3 (0, 45, 0));
		public Vector3 showPosition = new Vector3 (0, 1.2f, -2f);

		bool isHide = true;

		void Awake()
		{
			Init ();
		}

		void Update()
		{
			if (moving) 
			{
				MoveToTarget ();
			}
			else 
			{
				ShowAnimation ();
			}
		}

		void Init()
		{
			selectTriggerCollider = selectTrigger.GetComponent<Collider>();

			Vector3 pos = transform.position;//得到基础物体的位置

			pos.x = UI_Camera.position.x;
			transform.position = pos;//设置基础物体的x坐标

            // Holds the full width of the content rect in pixels.
            UI_PanelHalfWidth =  contentRect.rect.width;
			float UI_Panel_Actual_HalfWidth = OBJECTS_SPACE * SHOW_OBJECTS_COUNT / 2f;
			// Example: a width of 700 px against 5 * 7 / 2 = 17.5 units gives posScale 40 pixels
			// per unit.
			posScale = UI_PanelHalfWidth / UI_Panel_Actual_HalfWidth;//posScale为屏幕上的像素值与UI_Panel中的值之间的比例系数

			InstantiateObjects ();
			SetContentRect ();
		}
		//生成东西在物体的位置,方便选择
		void InstantiateObjects()
		{
            //Vector.zero为（0，0，0）
			Vector3 vec = Vector3.zero;
			// vec.x carries over between groups, so all items form one row: a group of 3 sits at
			// 0, 5 and 10, and the next group starts at 15.
			for (int i = 0; i < groups.Length; i++) 
			{
				GameObject[] uiObjects = groups [i].UIObjects;

				for (int j = 0; j < uiObjects.Length; j++) 
				{
                    //在当前物体下生成所有的东西
					GameObject go = Instantiate (uiObjects[j], transform, false);
					go.transform.localRotation = objectRotation;//物体旋转
					go.transform.localPosition = vec;//物体位置
					vec.x += OBJECTS_SPACE;//x轴上的偏移量
				
					// The first item of each group is kept as the scroll target for
					// SetSelectingGroup.
					if (j == 0)//判断是不是第一个物体
					{
                        //记录该组的第一个物体
						groups [i].firstObject = go.GetComponent<UIObject> ();
					}
				}

			}
		}

        //设置所选的组
		public void SetSelectingGroup(UIObjectGroup.GroupType groupType)
		{
            //如果组类型相同无需重新选择
			if (selectingObject.groupType == groupType)
				return;

			foreach(UIObjectGroup group in groups)
			{
				if (group.groupType == groupType) 
				{
                    //移动到该组的第一个物体
					SetSelectingObject (group.firstObject, true);
					break;
				}
			}
		}

	    private void SetContentRect()
		{
            //锚点位置到轴心位置的偏移量 
            Vector2 anchoredPosition = contentRect.anchoredPosition;
            //x归零
			anchoredPosition.x = 0f;
			contentRect.anchoredPosition = anchoredPosition;
			float showLength = 0f;
			foreach (UIObjectGroup group in groups)
			{
				showLength += group.UIObjects.Length * OBJECTS_SPACE;//控件间偏离的总的量
			}
			// n items have n - 1 gaps. For example, 10 items span 45 units, giving a width of 45 *
			// 40 + 700 px with the values above.
			showLength -= OBJECTS_SPACE;
            //设置控件的大小
            contentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, showLength * posScale + UI_PanelHalfWidth);

		}
		//使物体归位，并且启用碰撞器
		private void ResetSelectingObjectTransform()
		{
			if (selectingObject != null) 
			{
				// The item goes back under the row at the local position saved when it was
				// selected, and its collider is enabled again.
				selectingObject.transform.parent = transform;
				selectingObject.transform.localPosition = selectingObjectPosition;
				selectingObject.transform.localRotation = objectRotation;
				selectingObject.transform.localScale = Vector3.one;
				selectingObject.GetComponent<Collider>().enabled = true;
			}
		}

		//设置物体，并禁用碰撞器
		public void SetSelectingObject(UIObject go,bool moveTo = false)
		{
			// Reselecting the same item would save its display pose as its row position, so it
			// returns early.
			if (selectingObject == go)
				return;

			//先还原物体位置
			ResetSelectingObjectTransform ();

			if (!moveTo)
			{
				selectingObject = go;
				// The row position is saved before reparenting, so ResetSelectingObjectTransform
				// can put the item back in its slot.
				selectingObjectPosition = selectingObject.transform.localPosition;
				selectingObject.GetComponent<Collider>().enabled = false;
				// Once under the trigger, the item is no longer part of the row and ShowAnimation
				// can pose it.
				selectingObject.transform.parent = selectTrigger;
				UpdateGroupUITab ();
			}
			else 
			{
				// selectTriggerCollider stays off while scrolling, so items passing the trigger
				// are not selected; MoveToTarget turns it back on at the target.
				moving = true;
				SetContentTargetPos (go);
				selectTriggerCollider.enabled = false;//.enabled 碰撞器是否激活
			}
		}

		//将列表移动到目标位置
		private void MoveToTarget()
		{
			// The scroll only advances while an item is selected.
			if (selectingObject) 
			{
				Vector2 anchoredPos = contentRect.anchoredPosition;
                //Mathf.MoveTowards移动到目标位置
				anchoredPos.x = Mathf.MoveTowards (contentRect.anchoredPosition.x, 
					contentTargetPos.x, changeSelectSpeed * Time.deltaTime);
				contentRect.anchoredPosition = anchoredPos;
				if (anchoredPos.x == contentTargetPos.x)
				{
					selectTriggerCollider.enabled = true;
					moving = false;
				}
			}
		}

		//设置相对坐标系中的坐标位置
		private void SetContentTargetPos(UIObject go)
		{
			Vector2 anchoredPos = contentRect.anchoredPosition;
            //相对坐标系里的位置
			anchoredPos.x = -go.transform.localPosition.x * posScale;
			contentTargetPos = anchoredPos;
		}

		//物体放置在一个位置，并旋转
		private void ShowAnimation()
		{
			// Lerp with factor showSpeed * deltaTime closes about 13% of the remaining gap per
			// frame at 8 and 60 fps, so position and scale ease toward the display pose.
			if (selectingObject && !isHide)
			{
				float deltaTime = Time.deltaTime;//两帧间隔时间
                //选中的物体绕y轴自转
                selectingObject.transform.Rotate(0f, rotateSpeed * deltaTime, 0f, Space.World);
				selectingObject.transform.localPosition = Vector3.Lerp (selectingObject.transform.localPosition,
					showPosition, showSpeed * deltaTime);
				selectingObject.transform.localScale = Vector3.Lerp (selectingObject.transform.localScale, showScale, showSpeed * deltaTime);
			}
		}

		public void UpdateGroupUITab()
		{
			// This keeps the group tab in step with whichever item the trigger last selected.
			if (selectingObject.groupType != selectingGroupType)
				selectingGroupType = selectingObject.groupType;
		}


		public void OnPanelAnimationComplete()
		{
			// Calls alternate: the first completion shows the selected item under the trigger, and
			// the next returns it to its slot and hides it.
			if (isHide) //是否隐藏
			{
				selectingObject.transform.parent = selectTrigger;//将所选物体放到选择触发器下
				isHide = false;
			}
			else 
			{
				ResetSelectingObjectTransform ();
				isHide = true;
			}
		}
	}
}
