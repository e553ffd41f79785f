/*
 * Holds a cell's row, column and map element.
 */
using UnityEngine;

namespace TankMission
{
	public class ConstructionGrid : MonoBehaviour
	{
		public int row;
		public int col;
		public MapElement mapElement;
	}

}
