/*
 * Round-trips custom maps through GameDataManager's files under Application.persistentDataPath: it
 * saves two maps, lists them newest first, then loads, renames and deletes them.
 */
using System.IO;
using System.Linq;
using TankMission;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class GameDataTests
	{
		/// <summary>
		/// Only two cells are set; the rest keep the default MapElement.
		/// </summary>
		private static MapElement[,] Sample(ObjectType type)
		{
			MapElement[,] map = new MapElement[13, 13];
			map[0, 0] = new MapElement { type = type, rotation = Rotation.C };
			map[12, 3] = new MapElement { type = ObjectType.BrickHalf, rotation = Rotation.F };
			return map;
		}

		[Fact]
		public void CustomMapsAreSavedListedNewestFirstLoadedRenamedAndDeleted()
		{
			Session.Load(0, 0.1f);
			GameDataManager.SaveMap(Sample(ObjectType.Water), "old", MapType.Custom);
			// Backdating the first file fixes the order, since listing goes by last write time.
			File.SetLastWriteTime(Path.Combine(Application.persistentDataPath, "old.bytes"), System.DateTime.Now.AddMinutes(-1));
			GameDataManager.SaveMap(Sample(ObjectType.IronFull), "new", MapType.Custom);
			// 338 = 13 × 13 × 2, two bytes per cell.
			Assert.Equal(338, new FileInfo(Path.Combine(Application.persistentDataPath, "new.bytes")).Length);

			var names = GameDataManager.GetMapList(MapType.Custom);
			Assert.True(names.IndexOf("new") < names.IndexOf("old"));

			MapElement[,] loaded = GameDataManager.GetMap("new", MapType.Custom);
			Assert.Equal(ObjectType.IronFull, loaded[0, 0].type);
			Assert.Equal(Rotation.C, loaded[0, 0].rotation);
			Assert.Equal(Rotation.F, loaded[12, 3].rotation);
			// Cells left unset load as Empty.
			Assert.Equal(ObjectType.Empty, loaded[5, 5].type);

			GameDataManager.ChangeMapName("new", "renamed", MapType.Custom);
			GameDataManager.DeleteMap("old", MapType.Custom);
			names = GameDataManager.GetMapList(MapType.Custom);
			Assert.Contains("renamed", names);
			Assert.DoesNotContain("new", names);
			Assert.DoesNotContain("old", names);
			// Removes the last map so the data folder is clean for other tests.
			GameDataManager.DeleteMap("renamed", MapType.Custom);
		}
	}
}
