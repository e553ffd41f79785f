/*
 * Full brick block of four pieces that never turns: Rotate always reports A.
 */
using UnityEngine;

namespace TankMission
{
	public class BrickFull : Quartered
	{
		public BrickFull() : base()
		{
			pieces = new GameObject[4];
		}
	   
		public override Rotation Rotate()
		{
			return Rotation.A;
		}
	}
}
