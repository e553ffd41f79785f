/*
 * Drives the reward strip through a whole stage-1 run. It stays hidden at first, then shows greyed
 * while no rewarded ad is loaded, and shows only a tip when clicked. Once an ad is filled it turns
 * full colour, and a click spawns a treasure that reaches the player. The strip can also be
 * closed, which removes its close button.
 */
using TankMission;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.FightTests;
using static Tests.Session;

namespace Tests
{
	public class AdTests
	{
		[Fact]
		public void TheRewardStripGreysUntilAnAdThenStopsOnATreasureThatFliesToThePlayer()
		{
			Play("1");
			RawImage strip = RandomTreasure.Instance.GetComponent<RawImage>();
			Host.Wait(7.5f);
			Assert.False(strip.enabled);
			Assert.True(WaitFor(() => strip.enabled, 20));
			// A red channel of 0.3 is the greyed look the strip has while no ad is ready. The
			// later check for 1 shows it after an ad is filled.
			Assert.Equal(0.3f, strip.color.r, 2);
			Run("click RandomTreasure");
			Host.Wait(0.5f);
			Text tip = RandomTreasure.Instance.tipText;
			Assert.Equal("广告未就位！", tip.text);
			Assert.True(tip.color.a > 0.9f);

			Host.FillRewardAd();
			Host.Frame();
			Assert.Equal(1f, strip.color.r, 2);
			int shown = Host.RewardAdsShown;
			Run("click RandomTreasure");
			Assert.True(WaitFor(() => !strip.enabled, 30));
			Treasure treasure = Object.FindObjectOfType<Treasure>();
			Assert.NotNull(treasure);
			Host.Wait(2.2f);
			Assert.True(treasure == null || !treasure.gameObject.activeSelf || Vector3.Distance(treasure.transform.position, Player.transform.position) < 1.5f);
			// Clicking the strip and collecting the treasure leaves the shown-ad count alone. Only
			// the pause that follows raises it by one.
			Assert.Equal(shown, Host.RewardAdsShown);
			Run("click PauseButton");
			Assert.Equal(shown + 1, Host.RewardAdsShown);
			Run("click ContinueButton1");

			RandomTreasure.Instance.StartRandom();
			Assert.True(WaitFor(() => strip.enabled, 30));
			Run("click CloseButton");
			Assert.False(strip.enabled);
			Assert.Null(Find<Button>("CloseButton"));
		}
	}
}
