/*
 * Health of the eagle, kept in a SyncVar and lowered by each hit. Every hit calls a client RPC
 * that fades the eagle's skin and raises the alarm. At zero or below, a second RPC spawns an
 * explosion and hides the eagle, and only the host reports the loss to FightingManager.
 */
using UnityEngine;
using UnityEngine.Networking;
using DG.Tweening;

namespace TankMission
{
    public class EagleHealthy : Healthy, IDamagable
    {
        public static int maxHealthy = 100;
        [SyncVar]
        private int currentHealth = 100;
        public GameObject explosion;
        public Renderer skinRenderer;
        public float skinFadeDuration = 0.2f;

        private Camera camera;

        private void Awake()
        {
            currentHealth = maxHealthy;
            camera = Camera.main;
        }

        public override int CurrentHealthy
        {
            get { return currentHealth; }
            set { currentHealth = value; }
        }

        public void TakeDamage(HurtInf hurtInf)
        {
            currentHealth -= hurtInf.hurt;
            RpcTakeDamage();
            if (currentHealth <= 0)
            {
                RpcDestroyed();
            }
        }

        [ClientRpc]
        public void RpcTakeDamage()
        {
            // 让鹰变淡
            skinRenderer.material.DOFade((float)currentHealth / maxHealthy, skinFadeDuration);
            FightingManager.Instance.Alarm();
        }

        [ClientRpc]
        public void RpcDestroyed()
        {
            Instantiate(explosion, transform.position, Quaternion.identity);
            gameObject.SetActive(false);
            if (FightingManager.Instance.isHost)
            {
                FightingManager.Instance.EagleDestroyed();
            }
        }
    }
}
