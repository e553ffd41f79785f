/*
 * Tests local-network joining and a second player through the real discovery and NetworkManager
 * paths, with simulated broadcasts, joins and leaves sent through Session.Run. The join test
 * covers cancelling, a host that never answers, and leaving early. The other test hosts a stage,
 * adds a remote Player2, exhausts Player1's lives, and restarts.
 */
using TankMission;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using static Tests.Session;

namespace Tests
{
	public class NetworkTests
	{
		[Fact]
		public void JoinListensForAHostAndReturnsToTheMenuWhenNoneAnswers()
		{
			Load(0);
			Run("click JoinButton");
			Assert.NotNull(Find<Button>("StopConnectButton"));
			Assert.True(MyNetworkDiscovery.Instance.isClient);
			Run("click StopConnectButton");
			Assert.Null(Find<Button>("StopConnectButton"));
			// Stopping the join hides its button and ends discovery.
			Assert.False(MyNetworkDiscovery.Instance.running);
			Run("click JoinButton");
			Run("key Escape");
			// Escape during a join cancels it instead of quitting.
			Assert.Null(Find<Button>("StopConnectButton"));
			Assert.False(Host.QuitRequested);

			Run("click JoinButton");
			Run("broadcast 127.0.0.1");
			// A repeated broadcast from the same address starts only one connection.
			Run("broadcast 127.0.0.1");
			Host.Wait(1f);
			Assert.Equal(1, Scene);
			Assert.Equal("127.0.0.1", NetworkManager.singleton.networkAddress);
			Assert.True(NetworkManager.singleton.isNetworkActive);
			Host.Wait(5f);
			// With no host answering, the client returns to the menu within 5 s.
			Assert.Equal(0, Scene);
			Assert.False(NetworkManager.singleton.isNetworkActive);

			// Left for the menu before the failed connection's wait ended: the next join still returns.
			Run("click JoinButton");
			Run("broadcast 127.0.0.1");
			Host.Wait(1.5f);
			Run("click PauseButton");
			Run("click MenuButton");
			Host.Wait(3f);
			Run("click JoinButton");
			Run("broadcast 127.0.0.1");
			Host.Wait(8f);
			Assert.Equal(0, Scene);
		}

		[Fact]
		public void ASecondDeviceBecomesPlayer2AndItsLeavingIsShown()
		{
			Load(0);
			GameSceneManager.Instance.LoadFightScene("1", MapType.Classical);
			Host.Wait(1f);
			Assert.True(MyNetworkDiscovery.Instance.isServer);
			Assert.Equal(0f, Time.timeScale);
			// A simulated second device joins and becomes a remote Player2.
			Run("join");
			PlayerHandler second = FightingManager.Instance.player2;
			Assert.Equal(TankType.Player2, second.tankType);
			Assert.False(second.isLocalPlayer);
			Host.Wait(2.5f);
			Assert.Equal(1f, Time.timeScale);
			// Play resumes within 2.5 s, and the host stops broadcasting.
			Assert.False(MyNetworkDiscovery.Instance.running);
			Assert.True(second.gameObject.activeSelf);
			Assert.Equal(second.player2Color, second.GetComponentInChildren<MeshRenderer>().material.color);
			Assert.True(second.GetComponent<PlayerMovement>().canControl);
			Assert.Equal(("2", "2"), (Find<Text>("Player1Life").text, Find<Text>("Player2Life").text));

			// Three deaths use up all of Player1's lives and show the panel, while Player2 keeps
			// 2.
			for (int i = 0; i < 3; i++) FightingManager.Instance.PlayerDestroyed(TankType.Player1);
			Assert.NotNull(Find<Transform>("LifeUseUpPanel"));
			Assert.Equal(("0", "2"), (Find<Text>("Player1Life").text, Find<Text>("Player2Life").text));
			Run("leave");
			Host.Wait(0.5f);
			Assert.False(second);
			Assert.True(FightingManager.Instance.fightingUIManager.tipText.color.a > 0.9f);
			Host.Wait(1f);
			// Player2 leaving destroys its tank, shows a tip, and ends in a loss.
			Assert.Equal("GAME OVER", Find<Text>("WinOrLoseText").text);

			Run("click RestartButton");
			Host.Wait(1f);
			Assert.True(MyNetworkDiscovery.Instance.isServer);
			Run("join");
			// A restarted stage hosts again and accepts a new join.
			Assert.NotNull(FightingManager.Instance.player2);
		}
	}
}
