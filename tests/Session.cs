// One player's session for the whole run, as DESIGN.md lays out: scene 0 first, a fresh data folder.
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public static class Session
	{
		public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "TankMissionTests-" + Guid.NewGuid().ToString("N"));

		/// <summary>The settings as the first start left them.</summary>
		public static readonly ShadowQuality FirstShadows;
		public static readonly bool FirstSound;

		static Session()
		{
			Scenes.Start(DataPath, null);
			FirstShadows = QualitySettings.shadows;
			FirstSound = TankMission.Config.openSound;
		}

		/// <summary>Loads a scene as the engine would and lets it settle.</summary>
		public static void Load(int buildIndex, float settle = 1f)
		{
			Time.timeScale = 1f;
			UnityEngine.Random.InitState(buildIndex);
			// Leaves a fight as its Menu button would: no host (else the next host's tank is player 2), no broadcast.
			if (UnityEngine.Networking.NetworkManager.singleton.isNetworkActive) UnityEngine.Networking.NetworkManager.singleton.StopHost();
			if (TankMission.MyNetworkDiscovery.Instance.running) TankMission.MyNetworkDiscovery.Instance.StopBroadcast();
			Host.LoadScene(buildIndex);
			Host.Wait(settle);
		}

		public static string Run(string command) { return Program.Run(command); }

		public static T Find<T>(string name) where T : Component { return Program.Find<T>(name); }

		public static int Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
	}
}
