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
			Assert.False(MyNetworkDiscovery.Instance.running);
			Run("click JoinButton");
			Run("key Escape");
			Assert.Null(Find<Button>("StopConnectButton"));
			Assert.False(Host.QuitRequested);

			Run("click JoinButton");
			Run("broadcast 127.0.0.1");
			Run("broadcast 127.0.0.1");
			Host.Wait(1f);
			Assert.Equal(1, Scene);
			Assert.Equal("127.0.0.1", NetworkManager.singleton.networkAddress);
			Assert.True(NetworkManager.singleton.isNetworkActive);
			Host.Wait(5f);
			Assert.Equal(0, Scene);
			Assert.False(NetworkManager.singleton.isNetworkActive);
		}
	}
}
