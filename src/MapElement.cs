/*
 * Because this is a value type, copying a cell gives an independent element and rotation.
 */
namespace TankMission
{
	//地图的一个格子：物体类型与朝向，存档时各占一个字节
	[System.Serializable]
	public struct MapElement
	{
		public ObjectType type;
		public Rotation rotation;
	}
}
