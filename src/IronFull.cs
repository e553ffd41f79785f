/*
 * Full iron block of four pieces; Rotate never changes it and returns A.
 */
using UnityEngine;

namespace TankMission
{


	public class IronFull : Quartered
	{
		public IronFull() : base()
		{
			pieces = new GameObject[4];
		}

		public override Rotation Rotate()
		{
			return Rotation.A;
		}

	}
}
