/*
 * Loads and saves tile maps as flat byte grids, lists, renames and deletes saved map files, and
 * reads per-stage enemy counts from XML resources. Every map is Config.MAP_LENGTH by
 * Config.MAP_LENGTH cells stored row by row, each cell as two bytes, object type then rotation, so
 * GetMap and SaveMap must walk the grid in the same i-then-j order. Custom maps live under the
 * application's persistent data folder, while other map types are read from Resources and written
 * to a fixed absolute per-type folder; GetFullPath chooses the location for every file operation.
 * The persistent path is cached lazily in a static field on first use.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml;
namespace TankMission
{
    //game data ,include building map and stage info
    public static class GameDataManager
    {
        /// <summary>
        /// Cached copy of Application.persistentDataPath, filled on first need by GetFullPath or
        /// GetMapList.
        /// </summary>
        private static string persistentDataPath;
        /// <summary>
        /// Resources prefix for stage XML; the stage number is appended directly, so stage 3 loads
        /// "Map/Classical/StageInf/3".
        /// </summary>
        private static string stageInfPath = "Map/Classical/StageInf/";

        /// <summary>
        /// Returns a new grid: for Custom the bytes come from the saved file, otherwise from a
        /// TextAsset whose raw bytes use the same two-bytes-per-cell layout.
        /// </summary>
        public static MapElement[,] GetMap(string name, MapType mapType)
        {
            MapElement[,] map = new MapElement[Config.MAP_LENGTH, Config.MAP_LENGTH];

            if (mapType == MapType.Custom)//read from file
            {
                string path = GetFullPath(name, MapType.Custom);
                // FileMode.Open throws if no saved map of that name exists.
                FileStream fs = new FileStream(path, FileMode.Open);
                BinaryReader br = new BinaryReader(fs);

                for (int i = 0; i < map.GetLength(0); i++)
                {
                    for (int j = 0; j < map.GetLength(1); j++)
                    {
                        // Reads run in the same row-major order that SaveMap writes; a file
                        // shorter than the grid makes ReadByte throw.
                        map[i, j].type = (ObjectType)br.ReadByte();
                        map[i, j].rotation = (Rotation)br.ReadByte();
                    }
                }
                br.Close();
                fs.Close();
            }
            else//read from Resource
            {
                // The path is "Map/<mapType>/<name>" with no extension, so Classical map "3" loads
                // "Map/Classical/3"; a missing resource leaves map_bytes null.
                TextAsset map_bytes = Resources.Load<TextAsset>("Map/" + mapType + "/" + name);
                byte[] bytes = map_bytes.bytes;

                // pos advances two bytes per cell, so cell (i, j) starts at byte 2 * (i *
                // MAP_LENGTH + j); if MAP_LENGTH were 13, cell (1, 2) would start at byte 30.
                for (int i = 0, pos = 0; i < map.GetLength(0); i++)
                {
                    for (int j = 0; j < map.GetLength(1); j++)
                    {
                        map[i, j].type =(ObjectType) bytes[pos];
                        map[i, j].rotation = (Rotation)bytes[pos + 1];
                        pos += 2;
                    }
                }
            }
            return map;
        }

        /// <summary>
        /// Writes the layout GetMap reads; FileMode.Create overwrites an existing file of the same
        /// name.
        /// </summary>
        public static void SaveMap(MapElement[,] map, string name, MapType mapType)
        {
            string path = GetFullPath(name, mapType);
            FileStream fs = new FileStream(path, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            for (int i = 0; i < map.GetLength(0); i++)
            {
                for (int j = 0; j < map.GetLength(1); j++)
                {
                    bw.Write((byte)map[i, j].type);
                    bw.Write((byte)map[i, j].rotation);
                }
            }
            // Flushes buffered bytes before closing so the file holds the whole grid.
            bw.Flush();
            bw.Close();
            fs.Close();
        }


        public static void DeleteMap(string name, MapType mapType)
        {
            File.Delete(GetFullPath(name, mapType));
        }

        /// <summary>
        /// Renaming to the same name returns early; File.Move throws if the source is missing or
        /// the target already exists.
        /// </summary>
        public static void ChangeMapName(string orgin, string target, MapType mapType)
        {
            if (orgin == target) return ;
            File.Move(GetFullPath(orgin, mapType), GetFullPath(target, mapType));
        }

        /// <summary>
        /// Custom maps get a ".bytes" file in the persistent data folder; every other type gets a
        /// ".bytes" file in a fixed absolute folder named after the map type.
        /// </summary>
        private static string GetFullPath(string mapName, MapType mapType)
        {
            string path = string.Empty;
            if (mapType == MapType.Custom)
            {
                if (persistentDataPath == null)
                {
                    persistentDataPath = Application.persistentDataPath;
                }

                // A slash is inserted only when the cached folder lacks one, so "/data" and
                // "/data/" with name "lvl" both give "/data/lvl.bytes".
                if (persistentDataPath.EndsWith("/"))
                {
                    mapName += ".bytes";
                }
                else
                {
                    mapName = "/" + mapName + ".bytes";
                }

                path = persistentDataPath + mapName;
            }
            else
            {
                path = "C:/Users/MapMaker/Desktop/Map/" + mapType + "/" + mapName + ".bytes";
            }
            return path;
        }

        /// <summary>
        /// Used by Comparator, so each comparison during a sort reads the file timestamp from disk
        /// again.
        /// </summary>
        public static System.DateTime GetLastWriteTime(string mapName, MapType mapType)
        {
            FileInfo file = new FileInfo(GetFullPath(mapName, mapType));
            return file.LastWriteTime;
        }

        /// <summary>
        /// Orders names newest first by swapping the arguments to DateTime.Compare: if mapName was
        /// written later, the result is negative and it sorts ahead.
        /// </summary>
        private class Comparator : IComparer<string>
        {
            private MapType mapType;
            public Comparator(MapType mapType)
            {
                this.mapType = mapType;
            }
            public int Compare(string mapName, string mapName1)
            {
                return System.DateTime.Compare(GetLastWriteTime(mapName1,mapType), GetLastWriteTime(mapName, mapType));
            }
        }
        /// <summary>
        /// 返回名字从新到旧排序
        /// </summary>
        /// <returns> name list in decreasing time order</returns>
        public static List<string> GetMapList(MapType mapType)
        {
            if (persistentDataPath == null)
            {
                persistentDataPath = Application.persistentDataPath;
            }
            List<string> nameList = new List<string>();
            string[] files;
            if (mapType == MapType.Custom)
            {
                // Only ".bytes" files are listed, and names come back without the extension so
                // they can be passed straight to GetFullPath.
                files = Directory.GetFiles(persistentDataPath, "*.bytes");

            }
            else
            {
                files = Directory.GetFiles("C:/Users/MapMaker/Desktop/Map/" + mapType, "*.bytes");
            }
            foreach (var file in files)
            {
                string name = Path.GetFileNameWithoutExtension(file);
                nameList.Add(name);
            }
            //sorting by last write time with desending
            nameList.Sort(new Comparator(mapType));
            return nameList;
        }

        /// <summary>
        /// Parses the stage's XML resource into StageInf; the root element must be "stage" with
        /// four integer children, and a missing child or non-numeric text makes this throw.
        /// </summary>
        public static StageInf GetStageInf(int stage)
        {
            StageInf stageInf = new StageInf();
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver the parser does not fetch external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(Resources.Load<TextAsset>(stageInfPath + stage).text);
            XmlNode node = xmlDoc.SelectSingleNode("stage");
            stageInf.enemy1Count = int.Parse(node["enemy1Count"].InnerText);
            stageInf.fastEnemyCount = int.Parse(node["fastEnemyCount"].InnerText);
            stageInf.followEnemyCount = int.Parse(node["followEnemyCount"].InnerText);
            stageInf.strongEnemyCount = int.Parse(node["strongEnemyCount"].InnerText);
            return stageInf;
        }
    }
}
