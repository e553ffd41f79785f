/*
 * Enemy tank health, lowered by each hit. It records the type of the tank that hit it and, at zero
 * or below, hands destruction to the EnemyHandler on the same object.
 */
using UnityEngine;

namespace TankMission
{
    public class EnemyHealthy : Healthy, IDamagable
    {
        [SerializeField]
        private int currentHealth = 40;
        public int maxHealthy = 40;
        public TankType AttackerType { get; set; }

        private EnemyHandler handler;
        private void Awake()
        {
            handler = GetComponent<EnemyHandler>();
            currentHealth = maxHealthy;
        }

        public override int CurrentHealthy
        {
            get { return currentHealth; }
            // Writes are capped at maxHealthy: setting 55 with a maximum of 40 stores 40.
            set { currentHealth = value > maxHealthy? maxHealthy : value; }
        }

        public void TakeDamage(HurtInf hurtInf)
        {
            currentHealth -= hurtInf.hurt;
            AttackerType = hurtInf.attacker.type;
            if (currentHealth <= 0)
            {
                RpcDestroyed();
            }
        }

        public void RpcDestroyed()
        {
            handler.RpcDestroyed();
        }

    }
}
