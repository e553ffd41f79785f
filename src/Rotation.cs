namespace TankMission
{
	/// <summary>
	/// 地图元素的朝向，A到D为四个方向；E、F为半块的另两种摆法
	/// </summary>
	public enum Rotation : byte
	{
		A,
		B,
		C,
		D,
		E,
		F
	}
}
