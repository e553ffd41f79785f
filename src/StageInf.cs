/*
 * Holds one stage's enemy counts in four fields and maps each enemy TankType to its field through
 * GetCount and SetCount. Neither switch has a case for Player1 or Player2, so reading a player
 * type gives 0 and writing one changes nothing.
 */
namespace TankMission
{
	//关卡信息：各类敌人坦克的数量
	public class StageInf
	{
		public int enemy1Count;
		public int fastEnemyCount;
		public int followEnemyCount;
		public int strongEnemyCount;

		//玩家坦克不计入关卡，数量为0
		public int GetCount(TankType type)
		{
			switch (type)
			{
				case TankType.Enemy1:
					return enemy1Count;
				case TankType.FastEnemy:
					return fastEnemyCount;
				case TankType.FollowEnemy:
					return followEnemyCount;
				case TankType.StrongEnemy:
					return strongEnemyCount;
				default:
					return 0;
			}
		}

		//玩家坦克的数量不保存
		public void SetCount(TankType type, int count)
		{
			switch (type)
			{
				case TankType.Enemy1:
					enemy1Count = count;
					break;
				case TankType.FastEnemy:
					fastEnemyCount = count;
					break;
				case TankType.FollowEnemy:
					followEnemyCount = count;
					break;
				case TankType.StrongEnemy:
					strongEnemyCount = count;
					break;
			}
		}

		//敌人总数
		public int GetTotal()
		{
			// Sums the four fields as stored. For example, counts 4, 2, 0 and 1 give 7.
			return enemy1Count + fastEnemyCount + followEnemyCount + strongEnemyCount;
		}
	}
}
