/*
 * Pools enemy tanks and bullets so they are reused instead of created each time. Awake stores the
 * singleton and maps each enemy TankType and BulletType to its own stack. Build then pre-creates
 * bullets and tops up each enemy stack for a stage. The Pop methods take from a stack, or create a
 * fresh instance when it is empty. The Push methods return objects, and Clear destroys everything
 * pooled. When setParent is true, pooled objects sit under this GameObject and are detached when
 * popped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TankMission
{
    /// <summary>
    /// The negative execution order runs this Awake before scripts at the default order, so
    /// Instance and the stacks exist before they are looked up.
    /// </summary>
    [DefaultExecutionOrder(-200)]
    public class ObjectPool : MonoBehaviour
    {
        [Header("预置体")]
        public GameObject playerDefaultBullet;
        public GameObject enemyDefaultBullet;


        [Header("放置顺序：enemy1, fastEnemy, followEnemy, strongEnemy")]
        public GameObject[] enemys;

        [Space]
        [Header("是否设置池中实例的父物体为此脚本所在GameObject？")]
        public bool setParent;


        // 坦克池
        private Dictionary<TankType, Stack<GameObject>> tankStacks;

        // 子弹池
        private Dictionary<BulletType, Stack<GameObject>> bulletStacks;

        #region Stack
        [Space]
        [Header("池中默认的实例数量")]
        public int defaultPlayerBulletCount = 4;

        public int defaultEnemyBulletCount = 10;

        public int defaultTankCount = 2;

        private Stack<GameObject> playerDefaultBulletStack = new Stack<GameObject>();
        private Stack<GameObject> enemyDefaultBulletStack = new Stack<GameObject>();

        private Stack<GameObject> enemy1Stack = new Stack<GameObject>();
        private Stack<GameObject> fastEnemyStack = new Stack<GameObject>();
        private Stack<GameObject> followEnemyStack = new Stack<GameObject>();
        private Stack<GameObject> strongEnemyStack = new Stack<GameObject>();
        #endregion

        #region 单例
        public static ObjectPool Instance
        {
            get; private set;
        }

        /// <summary>
        /// The private constructor keeps other code from calling new; Unity still creates the
        /// component.
        /// </summary>
        private ObjectPool() { }
        #endregion

        private void Awake()
        {
            Instance = this;
            InitStacks();
        }

        private void InitStacks()
        {
            tankStacks = new Dictionary<TankType, Stack<GameObject>>();
            tankStacks.Add(TankType.Enemy1, enemy1Stack);
            tankStacks.Add(TankType.FastEnemy, fastEnemyStack);
            tankStacks.Add(TankType.FollowEnemy, followEnemyStack);
            tankStacks.Add(TankType.StrongEnemy, strongEnemyStack);

            bulletStacks = new Dictionary<BulletType, Stack<GameObject>>();
            bulletStacks.Add(BulletType.PlayerDefault, playerDefaultBulletStack);
            bulletStacks.Add(BulletType.EnemyDefault, enemyDefaultBulletStack);
        }

        /// <summary>
        /// Maps an enemy type to its prefab through Config's index constants, so the enemys array
        /// must follow the order in its header; any other type gives null.
        /// </summary>
        private GameObject GetPrefab(TankType tankType)
        {
            switch (tankType)
            {
                case TankType.Enemy1:
                    return enemys[Config.ENEMY_1];
                case TankType.FastEnemy:
                    return enemys[Config.FAST_ENEMY];
                case TankType.FollowEnemy:
                    return enemys[Config.FOLLOW_ENEMY];
                case TankType.StrongEnemy:
                    return enemys[Config.STRONG_ENEMY];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds the default number of each bullet kind on top of any already pooled. Each bullet is
        /// active but has its Bullet script disabled and is parked at (-10, -10, -10), out of play.
        /// </summary>
        private void BuildBullet()
        {
            for (int i = 0; i < defaultPlayerBulletCount; ++i)
            {
                GameObject playerBullet = InstantiateInPool(playerDefaultBullet);
                playerBullet.SetActive(true);
                playerBullet.GetComponent<Bullet>().enabled = false;
                playerBullet.transform.position = new Vector3(-10, -10, -10);
                playerDefaultBulletStack.Push(playerBullet);
            }

            for (int i = 0; i < defaultEnemyBulletCount; ++i)
            {
                GameObject enemyBullet = InstantiateInPool(enemyDefaultBullet);
                enemyBullet.SetActive(true);
                enemyBullet.GetComponent<Bullet>().enabled = false;
                enemyBullet.transform.position = new Vector3(-10, -10, -10);
                enemyDefaultBulletStack.Push(enemyBullet);
            }
        }

        public void Clear()
        {
            foreach (GameObject go in playerDefaultBulletStack)
            {
                Destroy(go);
            }
            foreach (GameObject go in enemyDefaultBulletStack)
            {
                Destroy(go);
            }
            playerDefaultBulletStack.Clear();
            enemyDefaultBulletStack.Clear();

            // The loop walks the enum from Enemy1 to StrongEnemy, so those four values must be
            // contiguous and each must have a stack.
            for (TankType tankType = TankType.Enemy1;
                tankType <= TankType.StrongEnemy;
                ++tankType)
            {
                foreach (GameObject enemy in tankStacks[tankType])
                {
                    Destroy(enemy);
                }
                tankStacks[tankType].Clear();
            }
        }

        /// <summary>
        /// Each call adds more bullets, while tank stacks are only topped up. With 5 FastEnemy left
        /// in the stage, defaultTankCount 2 and 1 already pooled, one tank is created.
        /// </summary>
        public void Build(StageInf stageInf)
        {
            BuildBullet();
            int count = 0;
            TankType tankType = TankType.Enemy1;
            for (int i = (int)TankType.Enemy1; i <= (int)TankType.StrongEnemy; ++i)
            {
                tankType = (TankType)i;
                count = GetInstanceCount(tankType, stageInf);
                // 堆栈中已有的不需要再创建
                for (int j = tankStacks[tankType].Count; j < count; ++j)
                {
                    tankStacks[tankType].Push(InstantiateEnemy(tankType));
                }
            }
        }

        // baseStages中剩余的该类坦克数量，与默认数量取小值
        private int GetInstanceCount(TankType tankType, StageInf stageInf)
        {
            // A stage with only 1 tank of this type gives 1; a count of 0 or less creates nothing.
            int count = stageInf.GetCount(tankType);
            return count > defaultTankCount
                 ? defaultTankCount : count;
        }

        /// <summary>
        /// Created enemies start inactive, as InstantiateInPool leaves them.
        /// </summary>
        private GameObject InstantiateEnemy(TankType tankType)
        {
            GameObject go = InstantiateInPool(GetPrefab(tankType));
            // 设置坦克自身数值
            ValueManager.Instance.SetEnemyValue(go.GetComponent<EnemyHandler>());
            return go;
        }

        /// <summary>
        /// Every pooled instance starts inactive; callers that need it active, such as the bullet
        /// paths, activate it themselves.
        /// </summary>
        private GameObject InstantiateInPool(GameObject prefab)
        {
            GameObject go = Instantiate(prefab);
            if (setParent)
            {
                go.transform.parent = transform;
            }
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// The tank's active state is left unchanged; setting parent to null moves it out of the
        /// pool's hierarchy before it is placed.
        /// </summary>
        public GameObject PopTank(TankType tanktype, Vector3 pos, Quaternion rotation)
        {
            GameObject go = null;
            if (tankStacks[tanktype].Count > 0)
            {
                go = tankStacks[tanktype].Pop();
            }
            else
            {
                go = InstantiateEnemy(tanktype);
            }
            go.transform.parent = null;
            go.transform.SetPositionAndRotation(pos, rotation);
            return go;
        }

        public GameObject PopBullet(BulletType bulletType, Vector3 pos, Quaternion rotation)
        {
            GameObject go = null;
            if (bulletStacks[bulletType].Count > 0)
            {
                go = bulletStacks[bulletType].Pop();
            }
            else
            {
                // An empty stack is not an error: a new bullet is made and activated to match the
                // pooled ones.
                go = InstantiateInPool(bulletType == BulletType.EnemyDefault 
                                     ? enemyDefaultBullet : playerDefaultBullet);
                go.SetActive(true);
            }
            go.transform.parent = null;
            go.transform.SetPositionAndRotation(pos, rotation);
            return go;
        }

        public void PushTank(GameObject go, TankType tankType)
        {
            if (setParent)
            {
                go.transform.parent = transform;
            }
            // Only types after Player2 in the enum are stored; player tanks are reparented when
            // setParent is on but never pooled.
            if (tankType > TankType.Player2)
                tankStacks[tankType].Push(go);
        }

        public void PushBullet(GameObject go, BulletType bulletType)
        {
            // The Contains check stops one bullet from being pushed twice, which would let two
            // PopBullet calls return the same object; it scans the whole stack.
            if (!bulletStacks[bulletType].Contains(go))
            {
                if (setParent)
                {
                    go.transform.parent = transform;
                }
                bulletStacks[bulletType].Push(go);
            }
        }
    }
}
