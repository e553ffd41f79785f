/*
 * Slides the edit panels and the map-selection panels in and out using DOTween tweens that are
 * created once in Init and later replayed forward or backward. ChangeState hides one set of panels
 * and, after animationDuration, shows the other set through WaitAnimationOver.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace TankMission
{
	public class ConstructionCanvasAnimation : MonoBehaviour
	{
		[Header("编辑界面的面板")]
		public RectTransform editUpPanel;
		public RectTransform editDownPanel;
		public RectTransform editLeftPanel;
		public RectTransform editRightPanel;

		[Header("选择地图界面面板")]
		public RectTransform selectMapLeftPanel;
		public RectTransform selectMapRightPanel;

		public ObjectList objectList;
		public ConstructionManager constructionManager;

		public float animationDuration = 0.2f;

		private void Awake()
		{
			Init();
		}

		private void Start()
		{
			ShowAllSelectMapPanel();
		}

		//初始化动画
		private void Init()
		{
			// The defaults are changed only while these tweens are created, so the tweens are
			// linear, kept alive and paused for replay. The defaults are restored afterward so
			// that tweens created elsewhere are not affected.
			DOTween.defaultEaseType = Ease.Linear;
			DOTween.defaultAutoKill = false;
			DOTween.defaultAutoPlay = AutoPlay.None;

			//编辑界面面板
			editUpPanel.DOAnchorPosY(0, animationDuration);
			editLeftPanel.DOAnchorPosX(0, animationDuration);
			editRightPanel.DOAnchorPosX(0, animationDuration);
			// OnStepComplete fires each time the down panel reaches either end, whether it played
			// forward or backward.
			editDownPanel.DOAnchorPosY(0, animationDuration).OnStepComplete(objectList.OnPanelAnimationComplete);

			//选择地图界面
			selectMapLeftPanel.DOAnchorPosX(0, animationDuration);
			selectMapRightPanel.DOAnchorPosX(0, animationDuration);

			DOTween.defaultEaseType = Ease.OutQuad;
			DOTween.defaultAutoKill = true;
			DOTween.defaultAutoPlay = AutoPlay.AutoPlayTweeners | AutoPlay.AutoPlaySequences;
		}

		//编辑界面面板动画
		public void ShowAllEditPanels()
		{
			editUpPanel.DOPlayForward();
			editLeftPanel.DOPlayForward();
			editRightPanel.DOPlayForward();
			// The down panel slides in only in Create mode. OnCreateButton and OnDeleteButton show
			// or hide it later.
			if (constructionManager.selectingOperate == Operate.Create)
			{
				editDownPanel.DOPlayForward();
			}
		}

		public void HideAllEditPanels()
		{
			editUpPanel.DOPlayBackwards();
			editDownPanel.DOPlayBackwards();
			editLeftPanel.DOPlayBackwards();
			editRightPanel.DOPlayBackwards();
		}

		public void ShowEditDownPanel()
		{
			editDownPanel.DOPlayForward();
		}

		public void HideEditDownPanel()
		{
			editDownPanel.DOPlayBackwards();
		}

		//选择地图界面动画
		public void ShowAllSelectMapPanel()
		{
			selectMapLeftPanel.DOPlayForward();
			selectMapRightPanel.DOPlayForward();
		}

		public void HideAllSelectMapPanel()
		{
			selectMapLeftPanel.DOPlayBackwards();
			selectMapRightPanel.DOPlayBackwards();
		}

		//返回执行动画
		public void OnReturn(AnimationOver onAnimationOver)
		{
			// Hides the selection panels and calls the callback once their tween time has passed.
			HideAllSelectMapPanel();
			StartCoroutine(WaitAnimationOver(onAnimationOver));
		}

		//切换状态
		public void ChangeState(bool edit)
		{
			if (edit)
			{
				HideAllSelectMapPanel();
				StartCoroutine(WaitAnimationOver(ShowAllEditPanels));
			}
			else
			{
				HideAllEditPanels();
				StartCoroutine(WaitAnimationOver(ShowAllSelectMapPanel));
			}
		}

		private IEnumerator WaitAnimationOver(AnimationOver animationOver)
		{
			// Waits a fixed time equal to the tween duration instead of tracking the tween itself.
			yield return new WaitForSeconds(animationDuration);
			animationOver();
		}
	}
}
