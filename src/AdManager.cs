/*
 * Keeps one rewarded video ad ready. The first AdManager to wake survives scene loads and
 * registers as Instance. On wake and on each of the three scene-load hooks, it requests a new ad
 * whenever none is loaded. ShowRewardAd does nothing while no ad is loaded.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace TankMission
{
	/// <summary>
	/// 激励视频广告。场景0中的实例跨场景保留，之后加载出的副本自行销毁。
	/// </summary>
	public class AdManager : MonoBehaviour
	{
		public static AdManager Instance { get; private set; }

		//激励视频广告单元ID（在场景中设置）
		public string rewardAdUnitId;

		private RewardBasedVideoAd rewardAd;

		//是否有已加载好的激励广告
		public bool hasRewardAd
		{
			get { return rewardAd.IsLoaded(); }
		}

		private void Awake()
		{
			if (Instance != null)
			{
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);
			Instance = this;
			rewardAd = RewardBasedVideoAd.Instance;
			RequestIfNone();
		}

		//有广告时才播放
		public void ShowRewardAd()
		{
			if (hasRewardAd)
			{
				rewardAd.Show();
			}
		}

		//重新请求广告
		public void ReRequestRewardAd()
		{
			// The ad is requested with a default request. rewardAdUnitId must already be set
			// before Awake, since Awake makes the first request.
			rewardAd.LoadAd(new AdRequest.Builder().Build(), rewardAdUnitId);
		}

		public void OnLoadStartScene()
		{
			RequestIfNone();
		}

		public void OnLoadCustomScene()
		{
			RequestIfNone();
		}

		public void OnLoadFightingScene()
		{
			RequestIfNone();
		}

		//没有已加载的广告时请求一个
		private void RequestIfNone()
		{
			if (!hasRewardAd)
			{
				ReRequestRewardAd();
			}
		}
	}
}
