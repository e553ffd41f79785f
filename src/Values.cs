namespace TankMission
{
	/// <summary>
	/// 一种难度的数值，由场景设置，ValueManager按关卡选用
	/// </summary>
	[System.Serializable]
	public class Values
	{
		//敌人数值
		public EnemyValues enemyValues = new EnemyValues();
		//每摧毁一辆坦克出现宝物的概率为 1/treasureRate
		public int treasureRate = 3;
		//同时存在的敌人最多数量
		public int maxEnemyCountSameTime = 4;
		//老鹰血量
		public int eagleHealthy = 100;
		//玩家坦克的默认等级
		public int playerDefaultGrade = 1;
		//玩家坦克血量
		public int playerHealthy = 100;
	}
}
