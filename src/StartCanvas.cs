/*
 * Runs the start menu: on Start the background, title and buttons animate in one frame apart, and
 * leaving for another scene plays the reverse before loading it. A prebuilt settings sequence
 * slides the toggles in while pushing the menu out, and it plays backwards to close. The
 * isOnSetting and isConnecting flags decide what the Menu and Escape keys do. On the plain menu, a
 * first Escape arms a quit that a second press within touchAgainTime confirms.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TankMission
{
	public class StartCanvas : MonoBehaviour
	{
		public GameObject connectServerPanel;

		//动画部件
		public RectTransform title;
		public RectTransform createButton;
		public RectTransform joinButton;
		public RectTransform constructionButton;
		public RectTransform settingButton;

		public RectTransform overSettingButton;
		public RectTransform shadowToggle;
		public RectTransform soundToggle;
		public RawImage Bg;

		public float bgTweenDuration = 1;
		public float titleTweenDuration = 1;
		public float buttonTweenDuration = 0.5f;
		public float outTweenDuration = 0.25f;
		public float settingTweensDuration = 0.25f;

		public RawImage touchAgainImage;
		public Text touchAgainText;
		public float touchAgainTime = 1;
		private Sequence settingSequence;//打开设置

		private bool isOnSetting = false;
		private bool isConnecting = false;
		private bool isWaitTouchAgain = false;
		private float touchAgainTimer = 0;

		private void Update()
		{
			// Menu opens settings only from the plain menu.
			if (Input.GetKeyDown(KeyCode.Menu) && !isOnSetting && !isConnecting)
			{
				OnSettingButton();
			}
			// The branches are checked in order, so settings closes before the connect panel if
			// both are flagged.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (isOnSetting)
				{
					OnOverSettingButton();
				}
				else if (isConnecting)
				{
					OnStopConnectButton();
				}
				else if (!isWaitTouchAgain)
				{
					Tools.GetShowTipSequence(touchAgainImage, touchAgainText, 1).PlayForward();
					isWaitTouchAgain = true;
				}
				else
				{
					print("Application.Quit()");
					Application.Quit();
				}
			}
			if (isWaitTouchAgain)
			{
				// With touchAgainTime at 1, two Escape presses 1.5 s apart both show the tip,
				// because the timer clears the flag after 1 s.
				touchAgainTimer += Time.deltaTime;
				if (touchAgainTimer > touchAgainTime)
				{
					isWaitTouchAgain = false;
					touchAgainTimer = 0f;
				}
			}
		}

		private void Awake()
		{
			// Built in Awake so the sequence exists before Start or any button handler can play
			// it.
			InitTweens();
		}

		private void Start()
		{
			StartCoroutine(MoveIn());
			Toggle soundToggleComponent = soundToggle.GetComponent<Toggle>();
			Toggle shadowToggleComponent = shadowToggle.GetComponent<Toggle>();
			// The toggles mirror the saved sound state and whether shadows are currently
			// ShadowQuality.All.
			soundToggleComponent.isOn = Config.openSound;
			shadowToggleComponent.isOn = QualitySettings.shadows == ShadowQuality.All;
		}
		
		private void InitTweens()
		{
			// All tweens are joined so they start together, and the menu targets match MoveOut's.
			// The sequence is paused and not auto-killed, so it can play forward and backward any
			// number of times.
			settingSequence = DOTween.Sequence()
				.Join	(
							shadowToggle.DOAnchorPosY(25, settingTweensDuration)
						)
				.Join	(
							soundToggle.DOAnchorPosY(-25, settingTweensDuration)
						)
				.Join   (
							overSettingButton.DOAnchorPosY(50, settingTweensDuration)
						)
				.Join   (
							Bg.DOColor(new Color(0.35f, 0.35f, 0.35f), outTweenDuration)
						)
				.Join   (
							title.DOAnchorPosY(100, outTweenDuration)
						)
				.Join   (
							createButton.DOAnchorPosX(500, outTweenDuration)
						)
				.Join   (
							joinButton.DOAnchorPosX(-500, outTweenDuration)
						)
				.Join   (
							constructionButton.DOAnchorPosX(500, outTweenDuration)
						)
				.Join   (
							settingButton.DOAnchorPosY(-30, outTweenDuration)
						)
				.Pause()
				.SetAutoKill(false);
		}

		IEnumerator MoveIn()
		{
			// Each null yield delays the next tween by one frame, which staggers the entrance.
			yield return null;
			Bg.DOColor(new Color(0.85f, 0.85f, 0.85f), bgTweenDuration);

			yield return null;
			title.DOAnchorPosY(-100, titleTweenDuration).SetEase(Ease.OutBounce);

			yield return null;
			createButton.DOAnchorPosX(0, buttonTweenDuration);

			yield return null;
			joinButton.DOAnchorPosX(0, buttonTweenDuration);

			yield return null;
			constructionButton.DOAnchorPosX(0, buttonTweenDuration);

			yield return null;
			settingButton.DOAnchorPosY(50, buttonTweenDuration);

		}

		IEnumerator MoveOut(ChangeSceneHandle changeScene)
		{
			yield return null;
			Bg.DOColor(new Color(0.35f, 0.35f, 0.35f), outTweenDuration).SetEase(Ease.Linear);

			yield return null;
			title.DOAnchorPosY(100, outTweenDuration).SetEase(Ease.Linear);

			yield return null;
			createButton.DOAnchorPosX(500, outTweenDuration).SetEase(Ease.Linear);

			yield return null;
			joinButton.DOAnchorPosX(-500, outTweenDuration).SetEase(Ease.Linear);

			yield return null;
			constructionButton.DOAnchorPosX(500, outTweenDuration).SetEase(Ease.Linear);

			yield return null;
			settingButton.DOAnchorPosY(-30, outTweenDuration).SetEase(Ease.Linear);

			// Waits outTweenDuration from the last tween's start, so every linear tween has
			// finished before the scene changes.
			yield return new WaitForSeconds(outTweenDuration);

			changeScene();
		}

		public void OnCreateGameButton()
		{
			// The scene loader runs only after MoveOut finishes.
			StartCoroutine(MoveOut(GameSceneManager.Instance.LoadMapSelectScene));

		}

		public void OnJoinGameButton()
		{
			connectServerPanel.SetActive(true);
			// While connecting, Escape stops discovery instead of arming the quit.
			isConnecting = true;
			MyNetworkDiscovery.Instance.Initialize();
			MyNetworkDiscovery.Instance.StartAsClient();
		}

		public void OnConstructionButton()
		{
			StartCoroutine(MoveOut(GameSceneManager.Instance.LoadConstructionScene));

		}

		public void OnSettingButton()
		{
			settingSequence.PlayForward();
			isOnSetting = true;
		}

		public void OnSoundToggle(bool isOpen)
		{
			Config.openSound = isOpen;
			// Stored as Config.OPEN or Config.DISABLE under SOUND_OPEN_KEY.
			PlayerPrefs.SetInt(Config.SOUND_OPEN_KEY, isOpen ? Config.OPEN : Config.DISABLE);
		}

		public void OnShadowToggle(bool isOpen)
		{
			// Saves the choice and applies it to the quality settings at once.
			if (isOpen)
			{
				PlayerPrefs.SetInt(Config.SHADOW_OPEN_KEY, Config.OPEN);
				QualitySettings.shadows = ShadowQuality.All;
			}
			else
			{
				PlayerPrefs.SetInt(Config.SHADOW_OPEN_KEY, Config.DISABLE);
				QualitySettings.shadows = ShadowQuality.Disable;
			}
		}

		public void OnOverSettingButton()
		{
			// Reverses the same sequence, sending the toggles back and the menu in.
			settingSequence.PlayBackwards();
			isOnSetting = false;
		}

		public void OnStopConnectButton()
		{
			connectServerPanel.SetActive(false);
			isConnecting = false;
			MyNetworkDiscovery.Instance.StopBroadcast();
			// Stops the discovery instance's broadcast and every coroutine it runs.
			MyNetworkDiscovery.Instance.StopAllCoroutines();

		}
		/// <summary>
		/// Callback type that MoveOut invokes after its animation.
		/// </summary>
		delegate void ChangeSceneHandle();

	}
}
