/*
 * Base for cells made of one prefab copy parented here and network-spawned on the host; the
 * rotation argument is ignored and Rotate always returns A.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TankMission
{
	/// <summary>
	/// 由单个预制体组成的游戏物体
	/// </summary>
	public abstract class Single : TankGameObject
	{
		protected Single() : base() { }

		public override void Instantiate(GameObject prefab, Rotation rotation = Rotation.A)
		{
			GameObject instance = Instantiate(prefab, gameObject.transform);
			if (instance && FightingManager.Instance != null && FightingManager.Instance.isHost)
			{
				NetworkServer.Spawn(instance);
			}
		}

		public override Rotation Rotate()
		{
			return Rotation.A;
		}
	}
}
