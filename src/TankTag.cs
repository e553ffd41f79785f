/*
 * Two sides in declaration order: Player is 0 and Enemy is 1.
 */
namespace TankMission
{
	//坦克阵营，名称与游戏对象的tag一致
	public enum TankTag
	{
		Player,
		Enemy
	}
}
