/*
 * Three editor modes in declaration order: Create is 0, Rotate is 1, Delete is 2.
 */
namespace TankMission
{
	//地图编辑器当前的操作
	public enum Operate
	{
		Create,
		Rotate,
		Delete
	}
}
