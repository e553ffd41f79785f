/*
 * Two map kinds in declaration order: Custom is 0 and Classical is 1.
 */
namespace TankMission
{
	//地图类型；Custom在前，未赋值的mapType即为自定义地图
	public enum MapType
	{
		Custom,
		Classical
	}
}
