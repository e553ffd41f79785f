using UnityEngine;

namespace TankMission
{
	/// <summary>
	/// 老鹰
	/// </summary>
	public class Eagle:Single
	{
		/// <summary>
		/// The eagle is the base being defended; it is one prefab and never rotates.
		/// </summary>
		public Eagle() : base()
		{

		}

	}
}
