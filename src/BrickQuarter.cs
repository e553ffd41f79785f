/*
 * Brick quarter whose single piece Rotate moves through four positions.
 */
using UnityEngine;

namespace TankMission
{
	/// <summary>
	/// 墙块的1/4块
	/// </summary>
	public class BrickQuarter: Quartered
	{
		public BrickQuarter():base()
		{
			pieces = new GameObject[1];
		}

	}

}
