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

		static Session()
		{
			Scenes.Start(DataPath, null);
		}

		/// <summary>Loads a scene as the engine would and lets it settle.</summary>
		public static void Load(int buildIndex, float settle = 1f)
		{
			Time.timeScale = 1f;
			Host.LoadScene(buildIndex);
			Host.Wait(settle);
		}

		public static string Run(string command) { return Program.Run(command); }
	}
}
