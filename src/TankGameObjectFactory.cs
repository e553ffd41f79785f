/*
 * Turns a map element into a cell object. An empty cell yields null. Otherwise a new named
 * GameObject gets the component class matching the element type, receives its grid position, and
 * builds its pieces from that material's shared prefab.
 */
using System;
using UnityEngine;

namespace TankMission
{
	/// <summary>
	/// 创建地图物品
	/// </summary>
	public class TankGameObjectFactory : MonoBehaviour
	{
		public GameObject eagle;
		public GameObject brick;
		public GameObject iron;
		public GameObject water;
		public GameObject tree;
		public GameObject ice;
		public GameObject blackHole;

		public GameObject Create(MapElement mapElement, int row, int col)
		{
			ObjectType t = mapElement.type;
			if (t == ObjectType.Empty)
			{
				return null;
			}

			GameObject go = new GameObject($"{row}, {col}__{mapElement.rotation}__{t}");
			// The class is found by name, so BrickHalf resolves to GAME_NAMESPACE plus
			// ".BrickHalf"; for row 3, col 5 and rotation E the object is named "3,
			// 5__E__BrickHalf".
			TankGameObject tankGameObject = go.AddComponent(Type.GetType(Config.GAME_NAMESPACE + "." + t)) as TankGameObject;
			tankGameObject.Init(row, col);
			tankGameObject.Instantiate(GetPrefab(t), mapElement.rotation);
			return go;
		}

		/// <summary>
		/// All brick sizes share the brick prefab and all iron sizes the iron prefab; Empty and
		/// unknown values give null.
		/// </summary>
		private GameObject GetPrefab(ObjectType t)
		{
			GameObject prefab;
			switch (t)
			{
				case ObjectType.Empty:
					prefab = null;
					break;
				case ObjectType.Eagle:
					prefab = eagle;
					break;
				case ObjectType.BrickFull:
				case ObjectType.BrickThreeQuarters:
				case ObjectType.BrickHalf:
				case ObjectType.BrickQuarter:
					prefab = brick;
					break;
				case ObjectType.IronFull:
				case ObjectType.IronThreeQuarters:
				case ObjectType.IronHalf:
				case ObjectType.IronQuarter:
					prefab = iron;
					break;
				case ObjectType.Water:
					prefab = water;
					break;
				case ObjectType.Tree:
					prefab = tree;
					break;
				case ObjectType.Ice:
					prefab = ice;
					break;
				case ObjectType.BlackHole:
					prefab = blackHole;
					break;
				default:
					prefab = null;
					break;
			}

			return prefab;
		}
	}

}
