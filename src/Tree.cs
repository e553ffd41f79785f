using UnityEngine;

namespace TankMission
{
  

	/// <summary>
	/// 树木块
	/// </summary>

	public class Tree : Single
	{
		/// <summary>
		/// A single prefab that never rotates.
		/// </summary>
		public Tree() : base()
		{
			
		}

	}
}
