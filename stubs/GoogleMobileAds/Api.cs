// Stand-in for the Google Mobile Ads API (GoogleMobileAds.Api): a rewarded ad is never filled;
// only the host's Fill makes one available.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest() { }
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs { }
	public class CustomNativeEventArgs : EventArgs { }

	public class RewardBasedVideoAd
	{
		internal static int shownCount, requestCount;
		private static bool loaded;
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
		private RewardBasedVideoAd() { }

		public bool IsLoaded() { return loaded; }
		/// <summary>No ad is ever filled.</summary>
		public void LoadAd(AdRequest request, string adUnitId) { requestCount++; }
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			shownCount++;
		}

		/// <summary>Host: makes a rewarded ad available until it is shown.</summary>
		internal static void Fill() { loaded = true; }
	}
}
