/*
 * Drives the orthographic camera of the map editor from EasyTouch gestures: swipes pan, pinches
 * zoom, and a tap on a grid cell shows an outline there, moves the focus to the cell and may pass
 * the cell to ConstructionManager. Each frame, Update either keeps a pending focus target or
 * adopts the current position as the target, and then RestrictView clamps the target to the map
 * and eases position and size toward it. A static focusing flag is shared with the nested yield
 * instruction, so SetDisable waits for a focus move to finish before it disables the component.
 * The gesture handlers are added in OnEnable and removed in OnDisable and OnDestroy.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TankMission
{
	public class ConstructionCameraManager : MonoBehaviour
	{
		public Camera UICamera;
		public ConstructionManager constructionManager;
		public ObjectList objectList;
		public GameObject outlinePrefab;

		public float smoothing = 5f;
		public float cameraTransitionMultiple = 0.025f;
		public float outlineDuration = 0.2f;
		public bool hasFirstClick = false;

		public Image focusButtonDown;
		public Image focusButtonUp;
		public bool isFocusObject { get; set; }
		private Camera constructionCamera;
		private Vector3 targetPosition;
		/// <summary>
		/// minX and minZ keep their default of 0, so the target's x and z stay within 0 to 32.5.
		/// </summary>
		private readonly float maxX = Config.MAP_WIDTH;
		private readonly float maxZ = Config.MAP_WIDTH;
		private readonly float minX;
		private readonly float minZ;
		private Vector3 defaultPosition;
		private readonly float minSize = 4f;
		private readonly float maxSize = 22f;
		private readonly float defaultSize = 20f;
		/// <summary>
		/// restrickSize is the zoom target while isRestrickSize is set: the first tap uses 10, and
		/// ResetPosAndSize uses defaultSize, 20.
		/// </summary>
		private float restrickSize = 10f;
		private bool isRestrickSize = false;
		private GameObject outlineInstance;
		private RawImage outlineImage;
		/// <summary>
		/// Static, so every instance and WaitForFocusOVer read the same flag.
		/// </summary>
		private static bool focusing = false;
		/// <summary>
		/// The outline is parked at x = -100, off the map, until its first use.
		/// </summary>
		private Vector3 outlineHidePos = new Vector3(-100, 0, 0);

		private void Awake()
		{
			constructionCamera = GetComponent<Camera>();
			targetPosition = transform.position;
			defaultPosition = targetPosition;
			isFocusObject = true;
			InitOutline();
		}

		private void Update()
		{
			// While focusing, the target stays fixed until the camera is within 0.1 units of it.
			// Otherwise the target follows the current position, so the lerp does not pull back a
			// pan that OnSwipe applied directly to the transform.
			if (focusing)
			{
				if (Vector3.Distance(transform.position, targetPosition) < 0.1f)
				{
					focusing = false;
				}
			}
			else
			{
				targetPosition = transform.position;
			}

			RestrictView();
		}

		private void InitOutline()
		{
			outlineInstance = Instantiate(outlinePrefab);
			outlineInstance.transform.position = outlineHidePos;
			outlineImage = outlineInstance.GetComponentInChildren<RawImage>();
			// The fade is built once, paused, and not auto-killed, so ShowGridOutline can replay
			// it. When a play finishes it rewinds to the start, so each tap fades the outline up
			// to alpha 1 and then resets it.
			outlineImage.DOFade(1, outlineDuration).SetAutoKill(false)
				.OnStepComplete(() =>
				{
					outlineImage.DORewind();
				}).Pause();
		}

		public void ShowGridOutline(int row, int col)
		{
			var pos = Tools.GetPosition(row, col);
			// Lifted to height 8, while GetPosition puts the cells at height 0.
			pos.y = 8;
			outlineInstance.transform.position = pos;
			outlineImage.DOPlayForward();
		}

		//设置相机要聚焦的目标
		public bool SetTarget(Transform targetTransform)
		{
			// Only x and z change, and the camera keeps its height. The method returns false only
			// on the first tap after hasFirstClick is cleared; that tap only focuses and zooms to
			// size 10, so the caller skips OperateObject. Later taps end the size restriction and
			// return true. When focus mode is off, the target is left alone and the method returns
			// true.
			if (isFocusObject)
			{
				var targetPos = targetTransform.position;
				targetPos.y = transform.position.y;
				targetPosition = targetPos;
				focusing = true;

				if (!hasFirstClick)
				{
					restrickSize = 10;
					isRestrickSize = true;
					hasFirstClick = true;
					return false;
				}

				if (isRestrickSize)
				{
					isRestrickSize = false;
				}
			}

			return true;
		}

		//重置聚焦位置和大小
		public void ResetPosAndSize()
		{
			// Sets up a focus move back to the start position while the size eases to 20. Update
			// clears focusing on arrival, and SetDisable waits for that.
			focusing = true;
			isRestrickSize = true;
			restrickSize = defaultSize;
			targetPosition = defaultPosition;
		}

		//平滑跟踪目标
		private void RestrictView()
		{
			var posX = targetPosition.x;
			var posZ = targetPosition.z;

			// Example: a target x of 40 becomes 32.5, and an x of -3 becomes 0.
			if (posX > maxX || posX < minX)
			{
				targetPosition.x = posX > maxX ? maxX : minX;
			}

			if (posZ > maxZ || posZ < minZ)
			{
				targetPosition.z = posZ > maxZ ? maxZ : minZ;
			}

			// Each frame covers the fraction deltaTime × smoothing of the remaining distance, for
			// example 5/60 ≈ 0.083 at 60 fps.
			transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * smoothing);

			//重新设置大小

			var newSize = constructionCamera.orthographicSize;

			// While restricted, the size eases toward restrickSize at twice the speed, and the
			// min/max clamp below is skipped.
			if (isRestrickSize)
			{
				constructionCamera.orthographicSize = Mathf.Lerp(constructionCamera.orthographicSize, restrickSize, Time.deltaTime * smoothing * 2f);
				return;
			}

			// Otherwise a size outside 4 to 22 eases back to the nearer bound. For example, after
			// a pinch to 25 the size drifts back to 22.
			if (newSize > maxSize || newSize < minSize)
			{
				newSize = newSize > maxSize ? maxSize : minSize;
				constructionCamera.orthographicSize = Mathf.Lerp(constructionCamera.orthographicSize, newSize, Time.deltaTime * smoothing);
			}
		}

		public void OnSimpleTap(Gesture gesture)
		{
			var pickObject = gesture.pickedObject;
			// Taps that hit no object are ignored.
			if (!pickObject)
			{
				return;
			}

			var pickConstructionGrid = pickObject.GetComponentInParent<ConstructionGrid>();
			var pickUIObject = pickObject.GetComponent<UIObject>();

			// A ConstructionGrid on the tapped object or one of its parents takes priority. The
			// UIObject is used only when no grid is found.
			if (pickConstructionGrid)
			{
				int row = pickConstructionGrid.row;
				int col = pickConstructionGrid.col;
				ShowGridOutline(row, col);
				if (SetTarget(pickConstructionGrid.transform))
				{
					constructionManager.OperateObject(row, col);
				}
			}
			else
			{
				if (pickUIObject)
				{
					objectList.SetSelectingObject(pickUIObject, true);
				}
			}
		}

		//平滑变换镜头大小
		private void OnPinch(Gesture gesture)
		{
			// Any pinch ends the size restriction, so a manual zoom is not overridden by the
			// restricted size.
			if (isRestrickSize)
			{
				isRestrickSize = false;
			}

			//获取手势的拉伸程度
			var delta = gesture.deltaPinch * cameraTransitionMultiple;
			// A positive deltaPinch lowers the orthographic size, which zooms in. For example, a
			// deltaPinch of 100 × 0.025 reduces the size by 2.5.
			constructionCamera.orthographicSize -= delta;
		}

		//镜头滑动
		private void OnSwipe(Gesture gesture)
		{
			// A swipe cancels any focus move, so Update stops holding the old target.
			focusing = false;

			if (isRestrickSize)
			{
				isRestrickSize = false;
			}

			var pickObject = gesture.pickedObject;
			// Swipes that start on objects in the UI layer do not pan the camera.
			if (pickObject && pickObject.layer == LayerMask.NameToLayer("UI"))
			{
				return;
			}

			// The swipe is negated and screen y is mapped to world z, so the view moves with the
			// finger.
			var moveDirection = new Vector3(-gesture.swipeVector.x, 0, -gesture.swipeVector.y);

			transform.Translate(moveDirection * cameraTransitionMultiple, Space.World);
		}

		//按钮点击执行
		public void OnFocusButton(Button button)
		{
			// Toggles focus mode and shows the button image that matches the new state.
			if (isFocusObject)
			{
				focusButtonUp.enabled = false;
				focusButtonDown.enabled = true;
				isFocusObject = false;
			}
			else
			{
				focusButtonUp.enabled = true;
				focusButtonDown.enabled = false;
				isFocusObject = true;
			}
		}

		private void OnEnable()
		{
			EasyTouch.On_Pinch += OnPinch;
			EasyTouch.On_Swipe += OnSwipe;
			EasyTouch.On_SimpleTap += OnSimpleTap;
		}

		private void OnDisable()
		{
			EasyTouch.On_Pinch -= OnPinch;
			EasyTouch.On_SimpleTap -= OnSimpleTap;
			EasyTouch.On_Swipe -= OnSwipe;
		}

		private void OnDestroy()
		{
			EasyTouch.On_Pinch -= OnPinch;
			EasyTouch.On_SimpleTap -= OnSimpleTap;
			EasyTouch.On_Swipe -= OnSwipe;
		}

		public IEnumerator SetDisable()
		{
			// Keeps waiting while the static focusing flag is true.
			yield return new WaitForFocusOVer();
			enabled = false;
		}

		private class WaitForFocusOVer : CustomYieldInstruction
		{
			public override bool keepWaiting => focusing;
		}
	}
}
