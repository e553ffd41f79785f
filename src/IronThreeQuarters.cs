/*
 * Three-quarter iron block with three pieces, laid out and rotated by Quartered.
 */
using UnityEngine;

namespace TankMission
{
	/// <summary>
	/// 铁块的3/4块
	/// </summary>
	public class IronThreeQuarters: Quartered
	{
		public IronThreeQuarters():base()
		{
			pieces = new GameObject[3];
		}
	}
}
