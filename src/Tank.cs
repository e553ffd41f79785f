/*
 * A serializable value pair of side and type, filled by its constructor.
 */
namespace TankMission
{
	//坦克身份：阵营与类型
	[System.Serializable]
	public struct Tank
	{
		public TankTag tag;
		public TankType type;

		public Tank(TankTag tag, TankType type)
		{
			this.tag = tag;
			this.type = type;
		}
	}
}
