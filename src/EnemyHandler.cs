/*
 * Runs an enemy tank's lifecycle across network peers: spawning, destruction, pausing and
 * resuming. Only the host simulates the tank. On other peers, Awake turns off the behavior tree,
 * health, navigation and this component, so those peers only toggle visibility, spawn explosions
 * and control sound. The tuning properties read and write named behavior-tree variables and cast
 * each stored value to the property's type. On destruction the host resets health, returns the
 * object to the pool under enemyType and reports the attacker to the fighting manager.
 */
using UnityEngine;
using UnityEngine.Networking;
using BehaviorDesigner.Runtime;
using UnityEngine.AI;

namespace TankMission
{
    public class EnemyHandler : TankHandler
    {
        private AudioSource audioSource;
        private EnemyHealthy healthy;
        private BehaviorTree behaviorTree;
        private NavMeshAgent navMeshAgent;
        private Rigidbody rigidbody;
        /// <summary>
        /// Pool key used when the host returns this tank in RpcDestroyed.
        /// </summary>
        public TankType enemyType = TankType.FastEnemy;

        private EnemyHealthy Healthy
        {
            get
            {
                // Unity's overloaded null check also re-fetches the component if the cached one
                // was destroyed.
                if (!healthy)
                {
                    healthy = GetComponent<EnemyHealthy>();
                }
                return healthy;
            }
        }

        private BehaviorTree Behavior
        {
            get
            {
                if (!behaviorTree)
                {
                    behaviorTree = GetComponent<BehaviorTree>();
                }
                return behaviorTree;
            }
        }

        public int MaxHealthy
        {
            get { return Healthy.maxHealthy; }
            set { Healthy.maxHealthy = value; }
        }

        public float MoveSpeed
        {
            get { return (float)Behavior.GetVariable("Speed").GetValue(); }
            set { Behavior.SetVariableValue("Speed", value); }
        }

        public float RotateSpeed
        {
            get { return (float)Behavior.GetVariable("AngularSpeed").GetValue(); }
            set { Behavior.SetVariableValue("AngularSpeed", value); }
        }

        public float AimSpeed
        {
            get { return (float)Behavior.GetVariable("TankTurretAngleSpeed").GetValue(); }
            set { Behavior.SetVariableValue("TankTurretAngleSpeed", value); }
        }

        public int AimRate
        {
            get { return (int)Behavior.GetVariable("AimMaxOffset").GetValue(); }
            set { Behavior.SetVariableValue("AimMaxOffset", value); }
        }

        public float ReloadTime
        {
            get { return (float)Behavior.GetVariable("ReloadTime").GetValue(); }
            set { Behavior.SetVariableValue("ReloadTime", value); }
        }

        void Awake()
        {
            rigidbody = GetComponent<Rigidbody>();
            audioSource = GetComponent<AudioSource>();
            navMeshAgent = GetComponent<NavMeshAgent>();
            audioSource.mute = !Config.openSound;

            // Disabling this component stops its Unity callbacks, but the Rpc methods below can
            // still be called on non-host peers, so each one checks isHost again.
            if(!FightingManager.Instance.isHost)
            {
                Behavior.enabled = false;
                Healthy.enabled = false;
                navMeshAgent.enabled = false;
                enabled = false;
                return;
            }
        }

        public override void RpcBorn()
        {
            gameObject.SetActive(true);

            if(FightingManager.Instance.isHost)
            {
                Behavior.EnableBehavior();

                navMeshAgent.isStopped = false;
                // A pooled tank keeps its old health and velocity, so both are reset before it is
                // reused.
                Healthy.CurrentHealthy = MaxHealthy;
                rigidbody.velocity = Vector3.zero;
            }
        }

        //爆炸销毁
        public override void RpcDestroyedByBomb(TankType attacker)
        {
            // The attacker is stored before RpcDestroyed, which passes Healthy.AttackerType to
            // EnemyDestroyed. Resetting CurrentHealthy there leaves this value unchanged.
            Healthy.AttackerType = attacker;
            RpcDestroyed();
        }

        //击毁
        public override void RpcDestroyed()
        {
            Instantiate(explosion, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
            gameObject.SetActive(false);

            if(FightingManager.Instance.isHost)
            {
                Behavior.DisableBehavior();
                Healthy.CurrentHealthy = MaxHealthy;
                // The health refill happens before pooling, so a tank taken from the pool starts
                // at full health even before RpcBorn runs.
                ObjectPool.Instance.PushTank(gameObject, enemyType);
                FightingManager.Instance.EnemyDestroyed(Healthy.AttackerType, this);
            }
        }

        public override void RpcPause()
        {
            if(FightingManager.Instance.isHost)
            {
                navMeshAgent.isStopped = true;
                // Passing true pauses the tree instead of stopping it, so the EnableBehavior call
                // in RpcContinue resumes it where it left off.
                Behavior.DisableBehavior(true);
            }

            audioSource.Pause();
        }

        public override void RpcContinue()
        {
            if(FightingManager.Instance.isHost)
            {
                Behavior.EnableBehavior();
                navMeshAgent.isStopped = false;
            }

            audioSource.Play();
        }

        [ClientRpc]
        public void RpcPushed()
        {
            // Unlike RpcDestroyed, this hides the tank without an explosion, a pool push or a kill
            // report.
            gameObject.SetActive(false);

            if(FightingManager.Instance.isHost)
            {
                Behavior.DisableBehavior();
            }
        }
    }
}
