/*
 * Seven kinds, Clock 0 to Tank 6; reordering them shifts the matching prefab and row.
 */
namespace TankMission
{
	/// <summary>
	/// 宝物种类，顺序与TreasureManager.treasuresPre中的预制体及奖励滚动图的行一致：
	/// 时钟在第0行，其余按名称排列，星星在第5行
	/// </summary>
	public enum TreasureType
	{
		Clock,
		Bomb,
		Helmet,
		Pistol,
		Shovel,
		Star,
		Tank
	}
}
