/*
 * Base for map cells: Init records the grid row and column, and subclasses build their visuals in
 * Instantiate and turn them in Rotate.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TankMission
{
	/// <summary>
	/// 所有组件的基类
	/// </summary>
	public abstract class TankGameObject : MonoBehaviour
	{
		[SerializeField]
		protected int row;
		[SerializeField]
		protected int col;
		protected TankGameObject() { }

		public void Init(int row, int col)
		{
			this.row = row;
			this.col = col;
		}

		public abstract void Instantiate(GameObject prefab, Rotation rotation = Rotation.A);

		/// <summary>
		/// 旋转游戏物体，返回目标旋转
		/// </summary>
		public abstract Rotation Rotate();
	}
}
