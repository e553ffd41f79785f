/*
 * Map water cell built from one prefab, with no rotation.
 */
using UnityEngine;

namespace TankMission
{
	/// <summary>
	/// 水，可以看成一个游戏物体
	/// </summary>
	public class Water : Single
	{
		public Water() : base()
		{
		}
		
	}
}
