/*
 * Builds blocks from several copies of one prefab parented here. A subclass sizes pieces,
 * Instantiate fills each slot and network-spawns it on the host, and SetRotation places piece i at
 * r stepped i times.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TankMission
{
	/// <summary>
	/// 4等分可以组成一个可拼接游戏物体
	/// </summary>
	public abstract class Quartered : TankGameObject
	{
		protected GameObject[] pieces;//一定得在子类里设定长度
		protected Rotation currentRotation;
		protected Quartered() : base() { }

		public override void Instantiate(GameObject prefab, Rotation rotation = Rotation.A)
		{
			for (int i = 0; i < pieces.Length; i++)
			{
				// This two-argument call resolves to Unity's Instantiate with a parent, not this
				// override, because the second argument is a Transform.
				pieces[i] = Instantiate(prefab, gameObject.transform);
				if (pieces[i] && FightingManager.Instance != null && FightingManager.Instance.isHost)
				{
					NetworkServer.Spawn(pieces[i]);
				}
			}
			SetRotation(rotation);
		}

		public override Rotation Rotate()
		{
			Rotation targetRotation = Tools.GetNextRotation(currentRotation, 4);
			SetRotation(targetRotation);
			return targetRotation;
		}

		protected virtual void SetRotation(Rotation r)
		{
			Rotation pieceRotation = r;
			currentRotation = r;
			for (int i = 0; i < pieces.Length; i++)
			{
				pieces[i].transform.localPosition = Tools.GetRotationPos(pieceRotation);
				pieceRotation = Tools.GetNextRotation(pieceRotation, 4);
			}
		}
	}
}
