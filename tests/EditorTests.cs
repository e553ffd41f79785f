/*
 * Opens the map editor over a chosen set of custom map files and checks its list, name field,
 * ad-gated add button, deletion, tap editing, undo/redo, object list, camera and generator. The
 * checks work through the Session command strings (click, tap, type, key, swipe, pinch, show) and
 * the Host clock, and read state from the map manager and the saved files. Every test starts with
 * Editor, which deletes all .bytes maps, writes fresh empty 13×13 ones and waits until scene 3 is
 * up. Saved maps are 338 bytes: two bytes per cell, type then rotation, in row-major order.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using TankMission;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Session;

namespace Tests
{
	public class EditorTests
	{
		private static string MapFile(string name) { return Path.Combine(Application.persistentDataPath, name + ".bytes"); }

		// Leaves only these custom maps, oldest first, then opens the editor.
		private static void Editor(params string[] maps)
		{
			foreach (string f in Directory.GetFiles(Application.persistentDataPath, "*.bytes")) File.Delete(f);
			for (int i = 0; i < maps.Length; i++)
			{
				GameDataManager.SaveMap(new MapElement[13, 13], maps[i], MapType.Custom);
				// Map i gets a write time of now plus (i − count) minutes. With "a" and "b" that
				// gives −2 and −1 minutes, so the last name given is the newest.
				File.SetLastWriteTime(MapFile(maps[i]), DateTime.Now.AddMinutes(i - maps.Length));
			}
			Load(0, 0.1f);
			Run("click ConstructionButton");
			Host.Wait(1.5f);
			Assert.Equal(3, Scene);
		}

		private static void Edit()
		{
			Run("click EditButton");
			Host.Wait(1);
		}

		private static MapElement Cell(int row, int col) { return GameMapManager.GetInstance().currentMap[row, col]; }
		/// <summary>
		/// An empty reply from Run means the tap reached a grid cell named "row, col_Grid".
		/// </summary>
		private static void Tap(int row, int col) { Assert.Equal("", Run("tap " + row + ", " + col + "_Grid")); }
		/// <summary>
		/// Gives the visible list entries from top to bottom, ordered by descending local y, as the
		/// texts of their labels.
		/// </summary>
		private static string[] Items() { return Host.Objects.Where(g => g.tag == "CustomMapItem" && g.activeInHierarchy).OrderByDescending(g => g.transform.localPosition.y).Select(g => g.GetComponentInChildren<Text>().text).ToArray(); }
		private static string Field() { return Find<InputField>("MapNameInputField").text; }
		private static ObjectList List() { return UnityEngine.Object.FindObjectOfType<ObjectList>(); }

		[Fact]
		public void MapListShowsNewestFirstSwitchesAddsRenamesAndDeletes()
		{
			Editor();
			Assert.Equal(new[] { "自定义 0" }, Items());
			// With no map on disk the editor creates one default map. 13 × 13 cells × 2 bytes
			// gives the 338.
			Assert.Equal(338, new FileInfo(MapFile("自定义 0")).Length);

			Editor("a", "b");
			Assert.Equal(new[] { "b", "a" }, Items());
			Assert.Equal("b", Field());
			// The entry of the map already open cannot be pressed.
			Assert.Equal("no pressable button b", Run("click b"));
			Run("click a");
			Transform pieces = GameMapManager.GetInstance().objectParent.transform;
			Host.Wait(0.25f);
			// A quarter second after switching, the pieces are still growing in height. By 1.25
			// seconds they are at full scale.
			Assert.True(pieces.localScale.y < 0.5f);
			Host.Wait(1);
			Assert.Equal(1f, pieces.localScale.y, 0.001f);
			Assert.Equal("a", Field());

			Run("click AddMapButton");
			Host.Frame();
			Assert.Equal("自定义 0", Field());
			Assert.Equal(3, Items().Length);
			// The first add costs nothing, but the button then stays unpressable until a rewarded
			// ad is filled. The second add shows that ad.
			Assert.False(Host.CanPress(Find<Button>("AddMapButton")));
			int shown = Host.RewardAdsShown;
			Host.FillRewardAd();
			Host.Frame();
			Run("click AddMapButton");
			Host.Frame();
			Assert.Equal(shown + 1, Host.RewardAdsShown);
			Assert.Equal("自定义 1", Field());

			Run("type MapNameInputField c");
			Assert.True(File.Exists(MapFile("c")));
			Assert.False(File.Exists(MapFile("自定义 1")));
			Assert.Contains("c", Items());
			// Renaming to a name already taken ("a") keeps the current name "c". The same holds at
			// 384 with "b" and "c".
			Run("type MapNameInputField a");
			Assert.Equal("c", UnityEngine.Object.FindObjectOfType<CustomMapContent>().GetCurrentMapName());
			Assert.True(File.Exists(MapFile("c")));
			Run("click b");
			Host.Wait(1);
			Run("type MapNameInputField c");
			Assert.Equal("b", UnityEngine.Object.FindObjectOfType<CustomMapContent>().GetCurrentMapName());
			Assert.True(File.Exists(MapFile("b")));
			Host.FillRewardAd();
			Host.Frame();
			Run("click AddMapButton");
			Host.Frame();
			// The default name with suffix 1 is free again, because that map was renamed to "c".
			Assert.Equal("自定义 1", Field());

			Run("click DeleteCustomMapButton");
			Assert.NotNull(Find<Transform>("ConfirmDeletePanel"));
			Run("click CancelDeleteButton");
			Assert.True(File.Exists(MapFile("c")));
			// The maps are now a, b, c and the two default-named ones. Four confirmed deletes
			// leave one file and one list entry.
			for (int i = 0; i < 4; i++)
			{
				Run("click DeleteCustomMapButton");
				Run("click ConfirmDeleteButton");
				Host.Frame();
			}
			Assert.Single(Directory.GetFiles(Application.persistentDataPath, "*.bytes"));
			Assert.Single(Items());
		}

		[Fact]
		public void TapsPlaceRotateAndDeleteUndoRedoAndFinishSaves()
		{
			Editor("m");
			Edit();
			Assert.True(Find<ConstructionGrid>("0, 0_Grid"));
			// On a new cell the first tap only selects it, and the second places the chosen block.
			Tap(3, 3);
			Assert.Equal(ObjectType.Empty, Cell(3, 3).type);
			Tap(3, 3);
			Assert.Equal(ObjectType.BrickFull, Cell(3, 3).type);
			Tap(3, 4);
			Tap(3, 4);
			Assert.Equal(Rotation.A, Cell(3, 4).rotation);
			Tap(5, 5);
			Assert.Equal(Rotation.B, Cell(5, 5).rotation);
			Run("click DeleteButton");
			Tap(3, 3);
			Assert.Equal(ObjectType.Empty, Cell(3, 3).type);
			// A fresh edit clears the redo history, so Redo is not pressable.
			Assert.False(Host.CanPress(Find<Button>("RedoButton")));
			Run("click UndoButton");
			Assert.Equal(ObjectType.BrickFull, Cell(3, 3).type);
			// Undoing moves the outline back onto the restored cell (3, 3).
			Vector3 outline = Find<Transform>("Outline(Clone)").position;
			Assert.Equal(Tools.GetPosition(3, 3).x, outline.x);
			Assert.Equal(Tools.GetPosition(3, 3).z, outline.z);
			Run("click RedoButton");
			Assert.Equal(ObjectType.Empty, Cell(3, 3).type);
			Run("click UndoButton");

			Run("click DeleteAllButton");
			Assert.Equal(ObjectType.Empty, Cell(3, 4).type);
			// One undo brings back everything that Delete All removed, including the rotation at
			// (5, 5).
			Run("click UndoButton");
			Assert.Equal(ObjectType.BrickFull, Cell(3, 3).type);
			Assert.Equal(Rotation.B, Cell(5, 5).rotation);

			Run("key Escape");
			Host.Wait(1);
			Assert.Null(Find<ConstructionGrid>("0, 0_Grid"));
			byte[] saved = File.ReadAllBytes(MapFile("m"));
			Assert.Equal(338, saved.Length);
			// Byte offsets follow 2 × (13 × row + col): the type at (3, 3) is byte 84 and the
			// rotation at (5, 5) is byte 141.
			Assert.Equal((byte)ObjectType.BrickFull, saved[2 * (13 * 3 + 3)]);
			Assert.Equal((byte)Rotation.B, saved[2 * (13 * 5 + 5) + 1]);
			string shown = Run("show");
			// Row 03 of the text dump marks the two blocks placed at columns 3 and 4.
			Assert.Contains("03 ...BB........", shown);
			Assert.Contains("selected block BrickFull", shown);

			Run("key Escape");
			Host.Wait(1);
			Assert.Equal(0, Scene);
			// After the second Escape goes back to scene 0, the map manager's current map no
			// longer holds the edit.
			Assert.Equal(ObjectType.Empty, Cell(3, 3).type);
		}

		[Fact]
		public void TappedBlocksScrollUnderTheTriggerAndGroupsJumpToTheirFirst()
		{
			Editor("m");
			ObjectList list = List();
			Assert.Equal(ObjectType.BrickFull, list.selectingObject.objectType);
			Edit();
			// Entering edit mode moves the selected block under the trigger and scales it up to
			// about 1.5.
			Assert.Equal(list.selectTrigger, list.selectingObject.transform.parent);
			Host.Wait(1);
			Assert.Equal(1.5f, list.selectingObject.transform.localScale.x, 0.05f);

			// Tapping a block in the list scrolls it under the trigger, which also selects its
			// group.
			Run("tap IronHalf(Clone)");
			Host.Wait(2.5f);
			Assert.Equal(ObjectType.IronHalf, list.selectingObject.objectType);
			Assert.Equal(UIObjectGroup.GroupType.HightGrade, list.selectingGroupType);
			Tap(2, 2);
			Tap(2, 2);
			Assert.Equal(ObjectType.IronHalf, Cell(2, 2).type);

			// A group button jumps to that group's first block, here BrickFull.
			Run("click DefaultGroupButton");
			Host.Wait(2.5f);
			Assert.Equal(ObjectType.BrickFull, list.selectingObject.objectType);
			Run("click DeleteButton");
			Host.Wait(1);
			// Delete mode hands the selected block back to the list at scale 1.
			Assert.Equal(list.transform, list.selectingObject.transform.parent);
			Assert.Equal(1f, list.selectingObject.transform.localScale.x, 0.001f);
		}

		[Fact]
		public void CameraPansZoomsFocusesAndFliesBackWhenFinished()
		{
			Editor("m");
			ConstructionCameraManager cam = UnityEngine.Object.FindObjectOfType<ConstructionCameraManager>();
			Camera camera = cam.GetComponent<Camera>();
			Vector3 home = cam.transform.position;
			Assert.False(cam.enabled);
			Edit();
			Run("swipe 200 0");
			// A 200-pixel swipe moves the camera 5 units in x, against the swipe.
			Assert.Equal(home.x - 5, cam.transform.position.x, 0.01f);
			Run("swipe 2000 0");
			Host.Wait(2);
			// Panning past the edge springs back to x = 0, and zooming past 40 settles at size 22.
			Assert.Equal(0f, cam.transform.position.x, 0.01f);
			Run("pinch -1000");
			Assert.True(camera.orthographicSize > 40);
			Host.Wait(2);
			Assert.Equal(22f, camera.orthographicSize, 0.01f);

			Tap(10, 10);
			Host.Wait(2);
			// With focus on, tapping a cell zooms to size 10 and centres the camera's z on that
			// cell.
			Assert.Equal(10f, camera.orthographicSize, 0.01f);
			Assert.Equal(Tools.GetPosition(10, 10).z, cam.transform.position.z, 0.1f);
			Run("click FocusButton");
			// Focus off: a single tap places a block at (1, 1) and the camera stays where it was.
			Assert.False(cam.isFocusObject);
			Tap(1, 1);
			Host.Wait(1);
			Assert.Equal(Tools.GetPosition(10, 10).z, cam.transform.position.z, 0.1f);
			Assert.Equal(ObjectType.BrickFull, Cell(1, 1).type);

			Run("click FinishEditButton");
			Host.Wait(3);
			Assert.Equal(home.x, cam.transform.position.x, 0.1f);
			// Finishing flies the camera home at size 20 and disables its manager.
			Assert.Equal(20f, camera.orthographicSize, 0.1f);
			Assert.False(cam.enabled);
		}

		[Fact]
		public void OnePlayerFightsTheCustomMapWith35EnemiesAtHardDifficulty()
		{
			MapElement[,] map = new MapElement[13, 13];
			map[6, 6] = new MapElement { type = ObjectType.Water };
			Editor();
			// Overwrites the default map after the editor has made it, so the fight loads the
			// water cell.
			GameDataManager.SaveMap(map, "自定义 0", MapType.Custom);
			Run("click 1PlayerButton");
			Host.Wait(2);
			Assert.Equal(1, Scene);
			Assert.Equal(ObjectType.Water, Cell(6, 6).type);
			Assert.Equal(ObjectType.Eagle, Cell(0, 6).type);
			Assert.Equal(35, EnemySpawner.Instance.RemainEnemy);
			// Custom maps are fought with the difficult value set, checked by reference.
			Assert.Same(ValueManager.Instance.difficult, ValueManager.Instance.targetValues);
			FightingManager.Instance.StartScene();
			Host.Wait(1);
			Assert.Equal(0, Scene);
		}

		[Fact]
		public void TheGeneratorTurnsCornersIntoQuartersHalvesAndRotations()
		{
			string dir = Directory.GetCurrentDirectory(), work = Path.Combine(Session.DataPath, "generator");
			Directory.CreateDirectory(work);
			// The generator writes into the current directory, so the test switches it to a work
			// folder. The finally block restores it and clears the picture list even if a step
			// fails.
			Directory.SetCurrentDirectory(work);
			Scenes.Pictures = new[] { Path.Combine(AppContext.BaseDirectory, "../../../Data/corners.png") };
			try
			{
				Editor("m");
				Run("click GenerateButton");
				Host.Frame();
			}
			finally
			{
				Scenes.Pictures = new string[0];
				Directory.SetCurrentDirectory(dir);
			}
			byte[] b = File.ReadAllBytes(Path.Combine(work, Scenes.GeneratedMaps, "corners.bytes"));
			Assert.Equal(338, b.Length);
			// Formats the first cols cells of a row as Type/Rotation pairs, read from the same
			// byte layout.
			string Cells(int row, int cols) => string.Join(" ", Enumerable.Range(0, cols).Select(c => (ObjectType)b[2 * (13 * row + c)] + "/" + (Rotation)b[2 * (13 * row + c) + 1]));
			Assert.Equal("BrickFull/A BrickQuarter/C BrickHalf/A BrickHalf/D BrickHalf/E BrickHalf/F Empty/A", Cells(2, 7));
			Assert.Equal("BrickThreeQuarters/C Water/A Tree/A Ice/A IronFull/A IronHalf/C Empty/A", Cells(3, 7));
			Assert.Equal((byte)ObjectType.Eagle, b[2 * 6]);
			// The generated map goes to its own folder and does not join the custom map list.
			Assert.Equal(new[] { "m" }, Items());
		}

		[Fact]
		public void HalvesTurnThroughSixStatesAndUndoTurnsBackOne()
		{
			Editor("m");
			Edit();
			Run("tap BrickHalf(Clone)");
			Host.Wait(1);
			Tap(4, 4);
			// The first tap selects the cell and the second places the half. Each later tap turns
			// it one state.
			Tap(4, 4);
			string states = "";
			for (int i = 0; i < 6; i++)
			{
				Tap(4, 4);
				states += Cell(4, 4).rotation;
			}
			// Six turns go round all six states and end back at A.
			Assert.Equal("BCDEFA", states);
			Tap(4, 4);
			Run("click UndoButton");
			// The extra seventh tap had turned A to B. The first undo returns to A and the second
			// to F.
			Assert.Equal(Rotation.A, Cell(4, 4).rotation);
			Run("click UndoButton");
			Assert.Equal(Rotation.F, Cell(4, 4).rotation);
			// The two brick pieces of the half sit at the positions for rotations B and D.
			Transform[] pieces = GameMapManager.GetInstance().currentMapInstances[4, 4].GetComponentsInChildren<BrickHealthy>().Select(p => p.transform).ToArray();
			Assert.Equal(Tools.GetRotationPos(Rotation.B), pieces[0].localPosition);
			Assert.Equal(Tools.GetRotationPos(Rotation.D), pieces[1].localPosition);
			Run("click RedoButton");
			Assert.Equal(Rotation.A, Cell(4, 4).rotation);

			// A redone turn turns the piece that a redone create put back.
			Tap(6, 6);
			int made = (int)Cell(6, 6).rotation;
			Tap(6, 6);
			for (int i = 0; i < 2; i++) Run("click UndoButton");
			Assert.Equal(ObjectType.Empty, Cell(6, 6).type);
			for (int i = 0; i < 2; i++) Run("click RedoButton");
			Tap(6, 6);
			// The redone turn applies to the recreated piece, so one more tap leaves it two states
			// past its creation, wrapping after six.
			Assert.Equal((Rotation)((made + 2) % 6), Cell(6, 6).rotation);
		}
	}
}
