/*
 * Iron quarter whose single piece Rotate moves through four positions.
 */
using UnityEngine;

namespace TankMission
{
	/// <summary>
	///  铁块的1/4块
	/// </summary>
	public class IronQuarter: Quartered
	{
		public IronQuarter():base()
		{
			pieces = new GameObject[1];
		}

	}
}
