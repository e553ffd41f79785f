/*
 * Runs the treasure reward panel. After a kill, StartRandom waits a random real-time delay, then
 * shows a greyed strip scrolling slowly while it polls AdManager for a loaded reward ad, and
 * lights the strip up at a random speed once one is ready. Scrolling slides the RawImage's uvRect
 * over eight 0.125-high slots. A click while enabled starts GetTreasure, which eases the strip
 * onto a slot, turns it into a TreasureType and has TreasureManager spawn it. Play and Pause share
 * the scroll coroutine handle and the looping outline fade tween.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TankMission
{
    public class RandomTreasure : MonoBehaviour
    {
        public static RandomTreasure Instance { get; private set; }

        /// <summary>
        /// 当播放广告时图片
        /// </summary>
        public Graphic playImage;

        public Graphic outLineImage;
        public Graphic tipBgImage;
        public Text tipText;

        public Button closeButton;

        public Text adText;

        /// <summary>
        /// 当广告没有加载完成后，重发请求的时间间隔
        /// </summary>
        public float reRequestAdTime = 30;

        /// <summary>
        /// 获得手枪宝物的几率
        /// </summary>
        public int getPistolRate = 4;

        /// <summary>
        /// 延时显示时间ui间隔
        /// </summary>
        public int delayShowTimeMin = 10;

        public int delayShowTimeMax = 30;

        /// <summary>
        /// 禁用时宝物动画速度
        /// </summary>
        public float treasureAnimaDiableSpeed = 0.3f;

        /// <summary>
        /// 启用时宝物图片的运动速度范围
        /// </summary>
        public float treasureAnimaEnableSpeedMin = 0.5f, treasureAnimaEnableSpeedMax = 1.5f;

        float treasureAnimaSpeed = 0.5f;

        /// <summary>
        /// 当从随机滚动状态切换到获得宝物状态时，movetowards的速度
        /// </summary>
        public float treasureAnimaStopSmoothing = 0.1f;

        /// <summary>
        /// 当滚动停止时移动到宝物位置时的阈值
        /// </summary>
        public float treasureAnimaStopThrehold = 0.001f;

        /// <summary>
        /// 边界图标闪烁动画速度
        /// </summary>
        public float outlineImgAnimaSpeed = 0.5f;

        private RawImage treasuresImage;

        Coroutine treasuresImageAnima;

        /// <summary>
        /// 获取宝物按钮可用状态
        /// </summary>
        bool getTreaEnable;

        /// <summary>
        /// Handle of the RewardTreasure sequence so StartRandom and Stop can cancel it; GetTreasure
        /// is not tracked here.
        /// </summary>
        Coroutine rewardTreasureCor;

        /// <summary>
        /// Captured in Awake before the fade tween runs, and restored by Play and Pause so each run
        /// starts from the same alpha.
        /// </summary>
        Color outlineDefaultColor;

        /// <summary>
        /// 玩家是否已经关闭
        /// </summary>
        bool isPlayerClosed;

        /// <summary>
        /// 刷新广告计时器
        /// </summary>
        float reRequestTimer;

        void Awake()
        {
            Instance = this;
            treasuresImage = GetComponent<RawImage>();
            outlineDefaultColor = outLineImage.color;
            InitOutlineImgAnim();
            Stop();
        }

        /// <summary>
        /// 玩家关闭按钮事件
        /// </summary>
        public void OnClosed()
        {
            closeButton.gameObject.SetActive(false);
            isPlayerClosed = true;
            Stop();
        }

        /// <summary>
        /// 玩家点击获得宝物按钮事件
        /// </summary>
        public void OnClick()
        {
            if (getTreaEnable)
            {
                FightingUIManager.Instance.hasAdToShow = true;
                StartCoroutine(GetTreasure());
            }
            else
                ShowAdNotReady();
            // Cleared in both branches, so a repeated click while GetTreasure is easing the strip
            // only shows the not-ready tip.
            getTreaEnable = false;
        }

        private void ShowAdNotReady()
        {
            tipText.text = "广告未就位！";
            Tools.GetShowTipSequence(tipBgImage, tipText, 2f).PlayForward();
        }

        private void ShowAdPlayLate()
        {
            tipText.text = "广告将在暂停时或游戏结束后显示";
            Tools.GetShowTipSequence(tipBgImage, tipText, 2f).PlayForward();
        }
        public void StartRandom()
        {
            // Any earlier sequence is stopped first so only one RewardTreasure runs at a time.
            if (rewardTreasureCor != null)
                StopCoroutine(rewardTreasureCor);
            rewardTreasureCor = StartCoroutine(RewardTreasure());
        }

        /// <summary>
        /// 摧毁坦克后随机宝物
        /// </summary>
        IEnumerator RewardTreasure()
        {
            isPlayerClosed = false;
            // Integer Random.Range excludes the max, so with 10 and 30 the delay is a whole 10 to
            // 29 seconds; real time ignores Time.timeScale.
            yield return new WaitForSecondsRealtime(Random.Range(delayShowTimeMin, delayShowTimeMax));
            PlayDisable();

            reRequestTimer = 0;
            // Polled once per frame; after reRequestAdTime seconds of scaled time without an ad,
            // the request is sent again and the timer restarts.
            while (!AdManager.Instance.hasRewardAd)
            {
                yield return null;
                reRequestTimer += Time.deltaTime;
                if (reRequestTimer > reRequestAdTime)
                {
                    reRequestTimer = 0;
                    //重发获取广告请求
                    AdManager.Instance.ReRequestRewardAd();
                }
            }

            //开启按钮
            PlayEnable();
        }

        public void PlayEnable()
        {
            treasureAnimaSpeed = Random.Range(treasureAnimaEnableSpeedMin, treasureAnimaEnableSpeedMax);
            closeButton.gameObject.SetActive(true);
            adText.enabled = true;
            playImage.enabled = false;
            getTreaEnable = true;
            treasuresImage.color = new Color(1, 1, 1, 1);
            outLineImage.enabled = true;
            Play();
        }

        public void PlayDisable()
        {
            treasureAnimaSpeed = treasureAnimaDiableSpeed;
            closeButton.gameObject.SetActive(true);
            playImage.enabled = true;
            getTreaEnable = false;
            treasuresImage.color = new Color(0.3f, 0.3f, 0.3f, 1);
            outLineImage.enabled = false;
            Play();
        }

        public void Stop()
        {
            if (rewardTreasureCor != null)
                StopCoroutine(rewardTreasureCor);
            Pause();
            treasuresImage.enabled = false;
            playImage.enabled = false;
            adText.enabled = false;
            closeButton.gameObject.SetActive(false);
        }

        void Play()
        {
            treasuresImage.enabled = true;
            if (treasuresImageAnima != null)
            {
                StopCoroutine(treasuresImageAnima);
            }
            // Restarted rather than resumed, but TreasuresImageAnima reads the current uvRect.y,
            // so the strip continues from where it stopped.
            treasuresImageAnima = StartCoroutine(TreasuresImageAnima());

            outLineImage.color = outlineDefaultColor;
            outLineImage.DOPlay();
        }

        void Pause()
        {
            if (treasuresImageAnima != null)
            {
                StopCoroutine(treasuresImageAnima);
            }
            outLineImage.color = outlineDefaultColor;
            outLineImage.DOPause();
        }

        /// <summary>
        /// 当玩家确认获得宝物后，将宝物停留在UI图片滚动选中图片上
        /// </summary>
        IEnumerator GetTreasure()
        {
            Pause();

            //计算宝物的Y值
            int treaY = 0;
            float uvY = treasuresImage.uvRect.y;
            TreasureType targetTrea;
            if (uvY == 0)
            {
                targetTrea = TreasureType.Clock;
            }
            else
            {
                // Rounds up to the next slot, which lies ahead in the scroll direction: uvY 0.3
                // gives 0.3/0.125 = 2.4, truncated to 2, plus 1 is slot 3, target 0.375. Slots 7
                // and above become Bomb.
                treaY = (int)(uvY / 0.125f) + 1;
                if (treaY < 7)
                {
                    targetTrea = (TreasureType)treaY;
                }
                else
                {
                    targetTrea = TreasureType.Bomb;
                }
            }
            // With getPistolRate 4, Random.Range(0, 4) yields 0 to 3, so a landed Pistol is kept
            // only on 0, one time in four, and otherwise becomes Star, moving the target slot too.
            if (targetTrea == TreasureType.Pistol && Random.Range(0, getPistolRate) > 0)
            {
                targetTrea = TreasureType.Star;
                treaY = (int)TreasureType.Star;
            }

            float targetUvY = treaY * 0.125f;
            do
            {
                // Lerp with factor Time.deltaTime * treasureAnimaStopSmoothing closes a small
                // share of the remaining gap each frame, so the strip slows as it nears the slot.
                treasuresImage.uvRect = new Rect(0, Mathf.Lerp(treasuresImage.uvRect.y, targetUvY, Time.deltaTime * treasureAnimaStopSmoothing), 1, 0.125f);
                yield return null;
            }
            while (Mathf.Abs(treasuresImage.uvRect.y - targetUvY) > treasureAnimaStopThrehold);
            yield return new WaitForSeconds(0.2f);
            // TreasureManager indexes its pool by the enum value, so TreasureType order must match
            // the slot order and its treasuresPre array.
            TreasureManager.Instance.SetRewardTreasure(targetTrea);

            ShowAdPlayLate();
            Stop();
        }

        /// <summary>
        /// 初始化外层边界闪烁动画
        /// </summary>
        void InitOutlineImgAnim()
        {
            // A loop count of -1 repeats forever, fading alpha to 1 and back via Yoyo.
            // SetAutoKill(false) keeps the tween alive so DOPlay and DOPause can reuse it. It
            // starts paused.
            outLineImage.DOFade(1, outlineImgAnimaSpeed).SetLoops(-1, LoopType.Yoyo).SetAutoKill(false).Pause();
        }

        /// <summary>
        /// 滚屏动画
        /// </summary>
        IEnumerator TreasuresImageAnima()
        {
            float uvY = treasuresImage.uvRect.y;
            while (true)
            {
                yield return null;
                uvY += Time.deltaTime * treasureAnimaSpeed;

                // Wraps once the window passes the eighth slot's start at 0.875, so the 0.125-high
                // rect never reads beyond v = 1.
                if (uvY > 0.875f)
                    uvY = 0;
                treasuresImage.uvRect = new Rect(0, uvY, 1, 0.125f);
            }
        }
    }
}
