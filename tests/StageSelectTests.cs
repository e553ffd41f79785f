/*
 * Drives the stage-select scene through the shared Session helpers. With the unlock preference at
 * 1, MapItem1 is pressable and MapItem2 is locked. The forward button shows a tip, and Escape
 * returns to scene 0. Pressing MapItem1 loads scene 1, where the map is checked cell by cell.
 */
using TankMission;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Session;

namespace Tests
{
	public class StageSelectTests
	{
		[Fact]
		public void OpenStagesLoadTheFightLockedOnesCannotBePressedForwardTipsAndEscapeReturns()
		{
			// Set before any scene loads; with value 1, only MapItem1 is expected to be pressable.
			PlayerPrefs.SetInt("ClassicalMapUnlockStage", 1);
			Load(0);
			Run("click CreateButton");
			Host.Wait(1);
			Assert.Equal(2, Scene);
			Assert.True(Host.CanPress(Find<Button>("MapItem1")));
			// Child 1 of a map item is inactive on the open item and active on the locked one.
			Assert.False(Find<Transform>("MapItem1").GetChild(1).gameObject.activeSelf);
			Assert.False(Host.CanPress(Find<Button>("MapItem2")));
			Assert.True(Find<Transform>("MapItem2").GetChild(1).gameObject.activeSelf);
			Assert.StartsWith("no pressable button", Run("click MapItem2"));

			Run("click ForwardButton");
			Host.Wait(0.5f);
			Assert.True(Find<Text>("DevelopingText").color.a > 0.9f);
			Run("key Escape");
			Host.Wait(1);
			Assert.Equal(0, Scene);

			Load(2);
			Run("click MapItem1");
			Host.Wait(2);
			Assert.Equal(1, Scene);
			MapElement[,] map = GameMapManager.GetInstance().currentMap;
			Assert.Equal(ObjectType.Eagle, map[0, 6].type);
			Assert.Equal(ObjectType.BrickFull, map[5, 1].type);
			Assert.Equal(ObjectType.Tree, map[8, 2].type);
			FightingManager.Instance.StartScene();
			Host.Wait(1);
			Load(2);
			Run("click ReturnButton");
			Host.Wait(1);
			Assert.Equal(0, Scene);
		}
	}
}
