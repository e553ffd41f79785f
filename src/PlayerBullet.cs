/*
 * Player bullet using the same two-phase hit as the enemy bullet. On the host, its first contact
 * with an enemy, another bullet or any solid collider switches on the damage sphere and broadcasts
 * the explosion. Every object that enters afterwards gets one TakeDamage message, whatever its
 * tag. Three frames later the host recycles the bullet into the player pool.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Collections;

namespace TankMission
{
	public class PlayerBullet : Bullet 
	{
		private List<GameObject> hasDamageObjects = new List<GameObject>();
		private bool hasCollision;

		protected override void Init ()
		{
			base.Init ();
		}
			
		void OnTriggerEnter(Collider collider)
		{
			// Clients disable this script in Init, so contacts are handled only on the host.
			if(!enabled)
				return;

			if (!hasCollision) 
			{
                //判断打中的物体是不是敌人，打到子弹，碰到其他物体
				if (collider.tag == TankTag.Enemy.ToString () || collider.tag == "Bullet" || !collider.isTrigger) 
				{
					// With the damage sphere enabled, overlapping objects arrive again as trigger
					// entries and fall into the else branch.
					damageTrigger.enabled = true;
					collisionTrigger.enabled = false;
					hasCollision = true;
					RpcExplosion ();
				}
			}
			else 
			{
				// There is no tag filter here, so any object in the blast, player tanks included,
				// is sent the message. The list lets each object receive it once.
				if (!hasDamageObjects.Contains (collider.gameObject)) 
				{
					hasDamageObjects.Add (collider.gameObject);
                    //向子弹打中的游戏对象发送伤害信息，不要求有接收者
					collider.SendMessage (Config.TAKE_DAMAGE, hurtInf, SendMessageOptions.DontRequireReceiver);
				}
			}
		}


		[ClientRpc]
		void RpcExplosion()
		{
			//克隆爆炸特效
			Instantiate(explosion,transform.position,bulletExplosionRotation);
			rigidbody.isKinematic = true;
			rigidbody.velocity = Vector3.zero;

			if (FightingManager.Instance.isHost)
				StartCoroutine (PushDelay ());
			else
				gameObject.transform.position = new Vector3 (-10f, -10f, -10f);
		}


        IEnumerator PushDelay()
        {
            // The three frames let the damage trigger report its overlaps before the bullet is
            // parked and pooled.
            yield return null;
            yield return null;
            yield return null;
            gameObject.transform.position = new Vector3(-10f, -10f, -10f);
            enabled = false;
            ObjectPool.Instance.PushBullet(gameObject, BulletType.PlayerDefault);
        }

		protected override void OnEnable ()
		{
			base.OnEnable ();
			rigidbody.isKinematic = true;
			rigidbody.velocity = Vector3.zero;

			// Only the host tracks hits, so only the host clears them for the bullet's next use.
			if (FightingManager.Instance.isHost) 
			{
				hasDamageObjects.Clear ();
				hasCollision = false;
			}
		}
	}
}
