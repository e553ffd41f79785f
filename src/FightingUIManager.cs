/*
 * Drives the battle HUD and its panels (loading, waiting for player 2, pause, game over, lives
 * used up) and passes button presses to FightingManager. The isPause, isGameOver and isWaitPlayer2
 * flags decide what the Escape or back key does. Host-only actions check
 * FightingManager.Instance.isHost, so on a client most buttons change only the panels.
 * FightingManager calls the Show, Hide and Set methods to reflect game state.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TankMission
{
    public class FightingUIManager : MonoBehaviour
    {
        public static FightingUIManager Instance { get; private set; }
        public GameObject fightingManager;
        public GameObject gameOverPanel, pausePanel, loadingPanel, waitPlayer2Panel, lifeUseUpPanel, playingPanel;
        public GameObject aimJoy;
        public Text player1Life, player2Life, enemyCount, stageName;
        public Text player1DestroyEnemyCount, player2DestroyEnemyCount;
        public Button nextStageButton, restartButton, pauseRestartButton, continueButton1;
        public Text winOrLoseText;
        public RawImage tipImage;
        public Text tipText;

        private bool isPause, isGameOver;
        // 是否等待玩家2,开始黑屏，等待加入。
        private bool isWaitPlayer2 = true;
        // 有奖励广告可以显示
        public bool hasAdToShow = false;

        private void Awake()
        {
            Instance = this;
            // The coroutine sets the fightingManager object active every frame for as long as this
            // component runs.
            StartCoroutine(SetFMActive());
        }
        private IEnumerator SetFMActive()
        {
            while (true) { fightingManager.SetActive(true); yield return null; }
        }
        private void Start()
        {
            // 如果不是主机，禁用重新开始和下一关按钮
            if (!FightingManager.Instance.isHost)
            {
                restartButton.interactable = false;
                pauseRestartButton.interactable = false;
                nextStageButton.interactable = false;
            }
        }

        private void Update()
        {
            // 安卓返回键
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Priority order: waiting for player 2, then paused, then game over, and otherwise
                // open the pause menu.
                if (isWaitPlayer2)
                {
                    OnSinglePlayButton();
                }
                else if (isPause)
                {
                    OnContinueButton();
                }
                else if (isGameOver)
                {
                    OnMenuButton();
                }
                else
                {
                    OnPauseButton(true);
                }
            }
        }

        public void ShowGameOverPanel(bool win, bool nextStageButtonInteractable, int player1DestroyEnemy, int player2DestroyEnemy)
        {
            isGameOver = true;
            // Restores time so that tweens and coroutines on the result screen run.
            Time.timeScale = 1f;
            aimJoy.SetActive(false);
            playingPanel.SetActive(false);
            pausePanel.SetActive(false);
            gameOverPanel.SetActive(true);

            player1DestroyEnemyCount.text = player1DestroyEnemy.ToString();
            player2DestroyEnemyCount.text = player2DestroyEnemy.ToString();

            nextStageButton.interactable = nextStageButtonInteractable;
            // 只有主机才能重新开始
            restartButton.interactable = FightingManager.Instance.isHost;

            winOrLoseText.text = win ? "YOU WIN!" : "GAME OVER";

            // The reward ad is shown once per flag set, because the flag is cleared straight
            // after.
            if (hasAdToShow)
            {
                AdManager.Instance.ShowRewardAd();
                hasAdToShow = false;
            }
        }
        public void ShowLoadingPanel()
        {
            isPause = isGameOver = false;
            // While loading, Escape counts as choosing single play.
            isWaitPlayer2 = true;
            aimJoy.SetActive(false);
            loadingPanel.SetActive(true);
        }

        public void ShowLifeUseUpPanel()
        {
            aimJoy.SetActive(false);
            lifeUseUpPanel.SetActive(true);
        }
        public void HideLoadingPanel()
        {
            aimJoy.SetActive(true);
            loadingPanel.SetActive(false);
            // loss时是不显示loading的。
            gameOverPanel.SetActive(false);
            pausePanel.SetActive(false);
        }
        public void ShowWaitPlayer2Panel()
        {
            isWaitPlayer2 = true;
            aimJoy.SetActive(false);
            waitPlayer2Panel.SetActive(true);
        }
        public void HideWaitPlayer2Panel()
        {
            isWaitPlayer2 = false;
            aimJoy.SetActive(true);
            waitPlayer2Panel.SetActive(false);
            gameOverPanel.SetActive(false);
        }

        #region 游戏UI事件回调
        public void OnPauseButton(bool canContinue)
        {
            isPause = true;
            aimJoy.SetActive(false);
            pausePanel.SetActive(true);
            // canContinue is false when FightingManager opens this panel for a client, because
            // only the host can resume.
            continueButton1.interactable = canContinue;

            // 只有host才能重新开始
            pauseRestartButton.interactable = FightingManager.Instance.isHost;
            if (FightingManager.Instance.isHost)
            {
                FightingManager.Instance.Pause();
                if (hasAdToShow)
                {
                    AdManager.Instance.ShowRewardAd();
                    hasAdToShow = false;

                    // On the host, random treasure drops start after a reward ad is shown from the
                    // pause menu.
                    RandomTreasure.Instance.StartRandom();
                }
            }
        }
        public void OnContinueButton()
        {
            isPause = false;
            aimJoy.SetActive(true);
            pausePanel.SetActive(false);
            if (FightingManager.Instance.isHost)
            {
                // Only the host changes time; a client just hides its panel.
                FightingManager.Instance.Continue();
            }
        }
        public void OnMenuButton()
        {
            gameOverPanel.SetActive(false);
            pausePanel.SetActive(false);
            isPause = false;
            // FightingManager decides whether to stop the host or the client before loading the
            // start scene.
            FightingManager.Instance.StartScene();
        }
        public void OnRestartButton()
        {
            lifeUseUpPanel.SetActive(false);
            gameOverPanel.SetActive(false);
            pausePanel.SetActive(false);
            playingPanel.SetActive(true);
            isPause = false;
            if (FightingManager.Instance.isHost)
            {
                FightingManager.Instance.Restart();
            }
        }
        public void OnNextStageButton()
        {
            lifeUseUpPanel.SetActive(false);
            gameOverPanel.SetActive(false);
            playingPanel.SetActive(true);
            // NextStage itself checks for host, map type and unlock state.
            FightingManager.Instance.NextStage();
        }
        public void OnSinglePlayButton()
        {
            isWaitPlayer2 = false;
            waitPlayer2Panel.SetActive(false);
            // Sets connectOver so that Connect stops waiting and the game continues with one
            // player.
            FightingManager.Instance.StopWaitPlayer2();
        }
        #endregion

        public void SetPlayer1Life(int life)
        {
            // Concatenating with an empty string writes the number as decimal text.
            player1Life.text = life + "";
        }
        public void SetPlayer2Life(int life)
        {
            player2Life.text = life + "";
        }
        public void SetEnemyCount(int count)
        {
            enemyCount.text = count + "";
        }
        public void SetStageName(string name)
        {
            stageName.text = name;
        }
        // 玩家2连接退出
        public void ShowPlayer2Disconnect()
        {
            Tools.GetShowTipSequence(tipImage, tipText, 1f).PlayForward();
        }
        // 游戏加载超时
        public void ShowLoadError()
        {
            // The message is set before the tip sequence plays for 2 seconds.
            tipText.text = "游戏加载失败，请重新进入游戏。";
            Tools.GetShowTipSequence(tipImage, tipText, 2f).PlayForward();
        }
    }
}
