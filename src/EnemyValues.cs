/*
 * Serializable enemy tuning for one difficulty: an integer aim spread plus four multipliers that
 * default to 1, leaving the tree's values unchanged.
 */
namespace TankMission
{
	/// <summary>
	/// 一种难度下敌人坦克的数值；倍数乘在坦克行为树原有的数值上
	/// </summary>
	[System.Serializable]
	public class EnemyValues
	{
		//瞄准的最大随机偏移（度）
		public int aimRate;
		public float rotateSpeedMultiple = 1;
		public float moveSpeedMultiple = 1;
		public float aimSpeedMultiple = 1;
		public float reloadTimeMultiple = 1;
	}
}
