/*
 * Tests the start menu through Session. It checks the slide-in layout, the settings panel
 * positions, and that the sound and shadow toggles are saved and mute a fight. It also covers the
 * double-Escape quit with its fading tip, and scene changes behind the curtain image that raise
 * the reward-ad request count.
 */
using System.IO;
using TankMission;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Session;

namespace Tests
{
	public class StartMenuTests
	{
		/// <summary>
		/// Returns a named element's anchored y, used to see where a panel has slid after each
		/// wait.
		/// </summary>
		private static float Y(string name) { return Find<RectTransform>(name).anchoredPosition.y; }

		[Fact]
		public void MenuSlidesInAndTheSettingsAreKept()
		{
			// Expects Session's FirstShadows and FirstSound to be shadows disabled and sound on.
			Assert.Equal(ShadowQuality.Disable, FirstShadows);
			Assert.True(FirstSound);
			Load(0, 1.5f);
			Assert.Equal(0f, Find<RectTransform>("CreateButton").anchoredPosition.x, 2);
			Assert.Equal(-100f, Y("Title"), 2);

			Run("click SettingButton");
			Host.Wait(0.5f);
			Assert.Equal(25f, Y("ShadowToggle"), 2);
			Run("key Escape");
			Host.Wait(0.5f);
			Assert.Equal(-50f, Y("ShadowToggle"), 2);
			Run("key Menu");
			Host.Wait(0.5f);
			Assert.Equal(50f, Y("OverSettingButton"), 2);
			Run("click OverSettingButton");
			Host.Wait(0.5f);
			Assert.Equal(-50f, Y("OverSettingButton"), 2);

			Run("toggle SoundToggle off");
			Run("toggle ShadowToggle on");
			Assert.False(Config.openSound);
			Assert.Equal(ShadowQuality.All, QualitySettings.shadows);
			// Reads the stored preferences file directly to confirm the toggles were saved as 0/1
			// values.
			string prefs = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
			Assert.Contains("IsSoundOpen=0", prefs);
			Assert.Contains("IsShadowOpen=1", prefs);
			FightTests.Play("1");
			Assert.True(FightTests.Player.GetComponent<AudioSource>().mute);
			Assert.True(FightingCamera.Instance.GetComponent<AudioSource>().mute);
			Load(0);
			Assert.False(Find<Toggle>("SoundToggle").isOn);
			Assert.True(Find<Toggle>("ShadowToggle").isOn);

			// Restores sound on and shadows off, the values asserted at the start.
			Run("toggle SoundToggle on");
			Run("toggle ShadowToggle off");
			Assert.True(Config.openSound);
			Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
		}

		[Fact]
		public void EscapeTwiceWithinASecondQuitsAndTheTipDisarms()
		{
			Load(0);
			Run("key Escape");
			Host.Wait(0.4f);
			Assert.True(Find<Text>("TouchAgainText").color.a > 0.9f);
			Assert.False(Host.QuitRequested);
			// After 1.5 more seconds the tip has faded to zero alpha, so the next Escape only
			// shows it again and the third one quits.
			Host.Wait(1.5f);
			Assert.Equal(0f, Find<Text>("TouchAgainText").color.a, 2);
			Run("key Escape");
			Assert.False(Host.QuitRequested);
			Run("key Escape");
			Assert.True(Host.QuitRequested);
			// Clears the flag so it does not carry into later tests.
			Host.QuitRequested = false;
		}

		[Fact]
		public void MenuButtonsChangeSceneBehindTheCurtainAndTellTheAds()
		{
			Load(0);
			int requests = Host.RewardAdsRequested;
			GameObject curtain = GameSceneManager.Instance.startSceneCurtainImage;
			Run("click CreateButton");
			bool covered = false;
			// Steps 120 single frames to catch one where the curtain shows while scene 0 is still
			// loaded.
			for (int i = 0; i < 120; i++)
			{
				Host.Frame();
				covered |= curtain.activeSelf && Scene == 0;
			}
			Assert.True(covered);
			Assert.False(curtain.activeSelf);
			Assert.Equal(2, Scene);
			Assert.Null(Find<Button>("CreateButton"));

			Run("click ReturnButton");
			Host.Wait(1f);
			Assert.Equal(0, Scene);
			Assert.True(Host.RewardAdsRequested > requests);

			Run("click ConstructionButton");
			Host.Wait(2f);
			Assert.Equal(3, Scene);
			Run("key Escape");
			Host.Wait(2f);
			Assert.Equal(0, Scene);

			Run("click CreateButton");
			Host.Wait(2f);
			Run("key Escape");
			Host.Wait(1f);
			Assert.Equal(0, Scene);
		}
	}
}
