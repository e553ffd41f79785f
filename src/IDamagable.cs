/*
 * A single method, TakeDamage, which receives the damage and the attacker together as one HurtInf.
 */
namespace TankMission
{
	//可受伤害的物体，子弹以SendMessage(Config.TAKE_DAMAGE)调用
	public interface IDamagable
	{
		void TakeDamage(HurtInf hurtInf);
	}
}
