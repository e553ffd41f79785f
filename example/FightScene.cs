// Scene 1, the fight, and its prefabs.
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		private static void RegisterFight()
		{
			Host.RegisterScene(1, () => { });
		}
	}
}
