using UnityEngine;

namespace TankMission
{

	/// <summary>
	/// 地图中的冰块，和水类似
	/// </summary>
	public class Ice : Single
	{
		/// <summary>
		/// A single prefab that never rotates.
		/// </summary>
		public Ice() : base()
		{
		}

	}
}
