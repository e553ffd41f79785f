/*
 * Two values in declaration order: PlayerDefault is 0 and EnemyDefault is 1.
 */
namespace TankMission
{
	//子弹类型，对象池按此分类
	public enum BulletType
	{
		PlayerDefault,
		EnemyDefault
	}
}
