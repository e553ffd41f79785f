/*
 * Player tank health. Hits are ignored while canDamaged is false, or when the attacker's tank type
 * matches this tank's own. Any other hit lowers health and hands destruction to PlayerHandler at
 * zero or below. It then plays a damage RPC that flashes an overlay and shakes the camera, on the
 * owning player's screen only.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace TankMission
{
    public class PlayerHealthy : Healthy, IDamagable
    {
        public int maxHealthy = 100;
        public bool canDamaged = true;
        private int currentHealth = 100;
        private PlayerHandler playerHandle;
        private Camera camera;

        public float cameraAnimDuration = 0.2f;
        public float cameraAnimStrength = 1f;
        public int cameraAnimVibrato = 50;

        private Graphic takeDamageEffectIma;

        public override int CurrentHealthy
        {
            get { return currentHealth; }
            // Writes are capped at maxHealthy, so healing past full stops at the maximum.
            set { currentHealth = value > maxHealthy? maxHealthy : value; }
        }

        private void Awake()
        {
            // The scene must contain an object named EagleDamagedImage with a Graphic, or this
            // lookup throws.
            takeDamageEffectIma = GameObject.Find("EagleDamagedImage").GetComponent<Graphic>();
            camera = Camera.main;
            playerHandle = GetComponent<PlayerHandler>();
            currentHealth = maxHealthy;
        }

        public void TakeDamage(HurtInf hurtInf)
        {
            if (canDamaged == false)
                return;
            if (hurtInf.attacker.type == playerHandle.tankType)
            {
                return;
            }
            currentHealth -= hurtInf.hurt;
            if (currentHealth <= 0)
            {
                RpcDestroyed();
            }
            RpcDamagedAnim();
        }

        [ClientRpc]
        private void RpcDamagedAnim()
        {
            // 摄像机震动
            if (isLocalPlayer)
            {
                // Plays the tweens attached to the overlay graphic forward.
                takeDamageEffectIma.DOPlayForward();
                camera.DOShakePosition(cameraAnimDuration, cameraAnimStrength, cameraAnimVibrato, 90f, true);
            }
        }
        public void RpcDestroyed()
        {
            playerHandle.RpcDestroyed();
        }
    }
}
