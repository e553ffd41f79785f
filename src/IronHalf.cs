/*
 * Half iron block of two pieces, where Rotate cycles six orientations and E and F put the pieces
 * at fixed position pairs.
 */
using UnityEngine;

namespace TankMission
{
	public class IronHalf : Quartered
	{
		public IronHalf() : base()
		{
			pieces = new GameObject[2];
		}

		public override Rotation Rotate()
		{
			// Passing a count of 6 instead of the base class's 4 lets the cycle reach E and F.
			Rotation targetRotation = Tools.GetNextRotation(currentRotation, 6);
			SetRotation(targetRotation);
			return targetRotation;
		}

		protected override void SetRotation(Rotation r)
		{
			// Byte values below 4 use the base layout, which also stores the rotation.
			if ((byte)r < 4)
			{
				base.SetRotation(r);
			}
			else if (r == Rotation.E)
			{
				pieces[0].transform.localPosition = Tools.GetRotationPos(Rotation.A);
				pieces[1].transform.localPosition = Tools.GetRotationPos(Rotation.C);
			}
			else if (r == Rotation.F)
			{
				pieces[0].transform.localPosition = Tools.GetRotationPos(Rotation.B);
				pieces[1].transform.localPosition = Tools.GetRotationPos(Rotation.D);
			}
			currentRotation = r;
		}
	}

}
