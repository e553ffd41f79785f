/*
 * Three-quarter brick with three pieces, laid out and rotated by Quartered.
 */
using UnityEngine;

namespace TankMission
{
	/// <summary>
	///  墙块的3/4块
	/// </summary>
	public class BrickThreeQuarters:Quartered
	{
		public BrickThreeQuarters():base()
		{
			pieces = new GameObject[3];
		}

	}

}
