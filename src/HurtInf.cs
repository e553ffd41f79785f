/*
 * A serializable value pair that TakeDamage receives, built with the constructor or field by
 * field.
 */
namespace TankMission
{
	//伤害信息：伤害值与攻击者
	[System.Serializable]
	public struct HurtInf
	{
		public int hurt;
		public Tank attacker;

		public HurtInf(int hurt, Tank attacker)
		{
			this.hurt = hurt;
			this.attacker = attacker;
		}
	}
}
