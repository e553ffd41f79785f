/*
 * Destructible brick whose health drops by the damage of each hit. At zero or below it calls a
 * client RPC that leaves a five-second explosion and hides the brick.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TankMission
{
    public class BrickHealthy : Healthy, IDamagable
    {
        [SerializeField]
        private int health = 20;

        public GameObject explosion;

        public override int CurrentHealthy
        {
            get { return health; }
            set { health = value; }
        }

        public void TakeDamage(HurtInf hurtInf)
        {
            health -= hurtInf.hurt;
            if (health <= 0)
            {
                RpcDestroyed();
            }
        }

        [ClientRpc]
        public void RpcDestroyed()
        {
            GameObject explode = Instantiate(explosion, transform.position, Quaternion.identity);
            Destroy(explode, 5f);
            gameObject.SetActive(false);
            // Each client runs this RPC, so the host check lets only one machine ask player 1 to
            // raise the alarm, and only for the brick tagged Base.
            if (FightingManager.Instance.isHost && tag == "Base")
            {
                FightingManager.Instance.player1.RpcAlarm();
            }
        }
    }
}
