/*
 * Base for networked bullets that are reused from a pool. Awake caches the audio source, the
 * rigidbody and two colliders. The first collider detects the impact and the second, a sphere,
 * covers the damage area. On a non-host client only the impact collider stays on and the script is
 * disabled, so hit handling runs on the host. Subclasses swap the two colliders on impact, and
 * OnDisable on the host swaps them back and stops motion, so a disabled bullet is ready to be
 * fired again.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TankMission
{
    public abstract class Bullet : NetworkBehaviour
    {
        //子弹爆炸特效
        public GameObject explosion;
        //伤害信息
        public HurtInf hurtInf;

        //子弹发射声音
        private AudioSource audioSource;

        protected Collider collisionTrigger;//碰撞扳机（检测物体）
        protected SphereCollider damageTrigger;//伤害碰撞扳机（检测物体）
        protected Rigidbody rigidbody;

        //子弹爆炸产生的角度
        protected Quaternion bulletExplosionRotation = Quaternion.Euler(-90f, 0f, 0f);


        //子弹伤害范围
        public virtual float DamageRadius
        {
            // The damage area is the radius of the second collider, so setting this resizes the
            // live trigger.
            get { return damageTrigger.radius; }
            set { damageTrigger.radius = value; }
        }

        //子弹发射声音
        public void PlayeFire()
        {
            audioSource.Play();
        }

        //启动时，游戏对象的变量状态初始化
        protected virtual void Init()
        {
            audioSource = GetComponent<AudioSource>();
            rigidbody = GetComponent<Rigidbody>();

            //获取子弹身上的两个碰撞组件
            Collider[] cols = GetComponents<Collider>();
            // GetComponents returns colliders in component order, so the prefab needs at least
            // two, and the second must be a SphereCollider or the `as` cast leaves damageTrigger
            // null.
            collisionTrigger = cols[0];
            damageTrigger = cols[1] as SphereCollider;

            audioSource.mute = !Config.openSound;//如果没有开启声音，则静音

            // Clients keep the impact trigger but disable this script, which makes the
            // OnTriggerEnter guards in subclasses ignore every contact.
            if (!FightingManager.Instance.isHost)
            {
                collisionTrigger.enabled = true;
                damageTrigger.enabled = false;
                enabled = false;
            }
        }

        protected virtual void Awake()
        {
            Init();
        }

        protected virtual void OnEnable() { }
        protected virtual void OnDisable()
        {
            // Clients never switch the triggers, so there is nothing to restore.
            if (!FightingManager.Instance.isHost)
                return;

            collisionTrigger.enabled = true;
            damageTrigger.enabled = false;
            //子弹的速度重置为0向量
            rigidbody.velocity = Vector3.zero;
        }
    }
}
