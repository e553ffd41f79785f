/*
 * Six types; StageInf stores counts only for the four enemy types.
 */
namespace TankMission
{
	//坦克类型：玩家为0、1，敌人为2到5
	public enum TankType
	{
		Player1,
		Player2,
		Enemy1,
		FastEnemy,
		FollowEnemy,
		StrongEnemy
	}
}
