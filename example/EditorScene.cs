// Scene 3, the map editor, and the GameMapManager prefab with the map pieces.
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		private static void RegisterEditor()
		{
			Host.RegisterScene(3, () => { });
		}
	}
}
