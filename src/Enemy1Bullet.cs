/*
 * Enemy bullet with a two-phase hit, run on the host. The first contact with a player, another
 * bullet or any solid collider swaps the impact trigger for the damage trigger and broadcasts the
 * explosion. Later trigger entries each get one TakeDamage message, skipping enemy-tagged objects.
 * Three frames later the host parks the bullet off-map, disables it and returns it to the enemy
 * pool, while clients only move their copy away.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace TankMission
{
	public class Enemy1Bullet : Bullet 
	{
		new Renderer renderer;

		ArrayList hasDamageObjects = new ArrayList();
		bool hasCollision;

		protected override void Init()
		{
			base.Init();
			renderer = GetComponent<Renderer>();
            if (FightingManager.Instance.isHost)
            {
                // Only the host builds the hurt info: 20 damage, credited to an Enemy1 tank.
                Tank bulletOwner = new Tank(TankTag.Enemy, TankType.Enemy1);
                hurtInf = new HurtInf(20,bulletOwner);
            }
		}


		void OnTriggerEnter(Collider collider)
		{
			// Clients disable this script in Init, so only the host reacts to contacts.
			if(!enabled)
				return;

			if (!hasCollision) 
			{
				// A non-trigger collider counts as solid, for example a wall, so the bullet
				// explodes on it even without a matching tag.
				if (collider.tag == TankTag.Player.ToString () || collider.tag == "Bullet" || !collider.isTrigger) 
				{
					// Turning on the damage sphere makes objects inside its radius arrive as new
					// trigger entries, which the else branch handles.
					damageTrigger.enabled = true;
					collisionTrigger.enabled = false;
					hasCollision = true;
					//RPC执行
					RpcExplosion ();
				}
			}
			else 
			{
				//发送TakeDamage信息
				if (collider.tag != TankTag.Enemy.ToString () && !hasDamageObjects.Contains (collider.gameObject))
				{
					// The object is recorded before the message is sent, so an object entering
					// twice is damaged only once per shot.
					hasDamageObjects.Add (collider.gameObject);
					collider.SendMessage (Config.TAKE_DAMAGE, hurtInf, SendMessageOptions.DontRequireReceiver);
				}
			}
		}


		[ClientRpc]
		void RpcExplosion()
		{
            //Instantiate本地实例化
            Instantiate(explosion, transform.position, bulletExplosionRotation);
			rigidbody.isKinematic = true;
			rigidbody.velocity = Vector3.zero;

			if (FightingManager.Instance.isHost)
				StartCoroutine (PushDelay ());
			else
				gameObject.transform.position = new Vector3 (-10f, -10f, -10f);
		}

        //延迟几帧后回收子弹
        IEnumerator PushDelay()
        {
            // Waiting three frames gives the damage trigger time to report overlaps before the
            // bullet is recycled.
            yield return null;
            yield return null;
            yield return null;
            gameObject.transform.position = new Vector3(-10f, -10f, -10f);
            enabled = false;
            ObjectPool.Instance.PushBullet(gameObject, BulletType.EnemyDefault);
        }

		protected override void OnEnable ()
		{
			base.OnEnable ();
			rigidbody.isKinematic = true;
			rigidbody.velocity = Vector3.zero;

			// Hit state is reset only on the host, because clients never use it.
			if (FightingManager.Instance.isHost) 
			{
				hasCollision = false;
				hasDamageObjects.Clear ();
			}
		}
	}
}
