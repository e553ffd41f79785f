/*
 * Singleton that spawns a stage's enemy tanks through the object pool and NetworkServer.Spawn.
 * StartSpawn returns any live enemies to the pool, fills a stack of tank types from the stage's
 * per-type counts, and starts a coroutine that spawns up to maxCount tanks. Each OnEnemyDestroyed
 * event removes that enemy and spawns one more from the stack; once the stack and the live list
 * are both empty, it reports the stage cleared. Spawns cycle through three points, wait while a
 * point is occupied, and retry when a tank lands out of place. Coroutines are kept in cors so that
 * Clear can stop them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

namespace TankMission
{
    public class EnemySpawner : MonoBehaviour
    {
        public static EnemySpawner Instance { get; private set; }

        private StageInf currentInf;

        private bool isPause;

        public int RemainEnemy {
            // Counts both the types still waiting on the stack and the tanks alive now.
            get { return spawnStack.Count + runningEnemys.Count; }
        }

        private int spawnCounter;

        /// <summary>
        /// Number of spawns queued when a stage starts; after that, each destruction queues one
        /// spawn.
        /// </summary>
        public int maxCount = 4;

        private float destroyAllInterval = 0.1f;

        private List<EnemyHandler> runningEnemys = new List<EnemyHandler>();

        private float spawnDeltaTime = 3;
        private Stack<TankType> spawnStack = new Stack<TankType>();

        private Vector3[] spawnPos = new Vector3[]{ Tools.GetPosition (12, 0), Tools.GetPosition (12, 6),Tools.GetPosition (12, 12) };
        private Quaternion spawnRotation = Quaternion.Euler (0, 180, 0);

        void Awake ()
        {
            // Instance is set in Awake so that other scripts can reach it from their Start.
            Instance = this;
        }

        void Start ()
        {
            // Subscribes in Start, after the Awake methods, so that FightingManager.Instance has
            // been set.
            FightingManager.Instance.OnEnemyDestroyed += OnEnemyDestroyed;
        }

        private List<Coroutine> cors = new List<Coroutine> ();

        /// <summary>
        /// Destroys live enemies and stops tracked coroutines; the spawn stack is left as it is.
        /// </summary>
        public void Clear ()
        {
            foreach (var e in runningEnemys) {
                if (e != null) {
                    Destroy (e.gameObject);
                }
            }
            runningEnemys.Clear ();

            foreach (var c in cors) {
                if (c != null) {
                    StopCoroutine (c);
                }
            }
            cors.Clear ();
        }

        public void StartSpawn (StageInf stageInf)
        {
            // Live enemies are returned to the pool rather than destroyed, and their clients are
            // told through RpcPushed.
            foreach (var e in runningEnemys) {
                e.RpcPushed ();
                ObjectPool.Instance.PushTank (e.gameObject, e.enemyType);
            }
            runningEnemys.Clear ();
            spawnStack.Clear ();

            currentInf = stageInf;
            InitSpawnStack ();

            cors.Add (StartCoroutine (SpawnEnemy (maxCount)));
        }

        public void PauseAll ()
        {
            isPause = true;
            foreach (var e in runningEnemys) {
                e.RpcPause ();
            }
        }

        public void ContinueAll ()
        {
            isPause = false;
            foreach (var e in runningEnemys) {
                e.RpcContinue ();
            }
        }

        public void DestroyedAll (TankType attacker)
        {
            cors.Add (StartCoroutine (DestroyAllCor (attacker)));
        }

        IEnumerator DestroyAllCor (TankType attacker)
        {
            // Always targets index 0, so the loop advances only as enemies leave the list through
            // OnEnemyDestroyed; with 5 enemies and a 0.1 s interval it takes about 0.5 s.
            while (runningEnemys.Count > 0) {
                runningEnemys [0].RpcDestroyedByBomb (attacker);
                yield return new WaitForSeconds (destroyAllInterval);
            }
        }
        #region 生成敌人相关
        private void InitSpawnStack ()
        {
            // Random.Range with ints excludes the maximum, so types 2 to 5 are drawn. Draws of
            // exhausted types are rejected, and each accepted draw lowers the stage's count, so
            // this consumes the counts in stageInf until GetTotal reaches zero.
            while (currentInf.GetTotal () > 0) {
                TankType randomType = (TankType)Random.Range (2, 6);
                if (currentInf.GetCount (randomType) > 0) {
                    spawnStack.Push (randomType);
                    currentInf.SetCount (randomType, currentInf.GetCount (randomType) - 1);
                }
            }
        }

        public void OnEnemyDestroyed (TankType player, EnemyHandler enemy)
        {
            // List.Remove returns false and changes nothing when the enemy is not in the list.
            runningEnemys.Remove (enemy);
            if (spawnStack.Count > 0) {
                cors.Add (StartCoroutine (SpawnEnemy ()));
            }
            else if (runningEnemys.Count == 0) {
                FightingManager.Instance.EnemysCleared ();
            }
        }

        IEnumerator SpawnEnemy (int count = 1)
        {
            for (int i = 0; i < count; i++) {
                // Each spawn waits 3 s and then waits for the end of the frame.
                yield return new WaitForSeconds (spawnDeltaTime);
                yield return new WaitForEndOfFrame ();
                if (spawnStack.Count > 0) {
                    // Round robin over the three points: counter values 3, 4, 5 give indices 0, 1,
                    // 2.
                    int posIndex = spawnCounter++ % 3;
                    //如果该生成点已有坦克，则跳过
                    while (IsEnemyInSpawnPos(posIndex)) {
                        yield return new WaitForSeconds(1f);
                        posIndex = spawnCounter++ % 3;
                    }

                    // This acts as an if, because yield break exits at once; the stack may have
                    // been emptied by other coroutines during the waits above.
                    while (spawnStack.Count <= 0) {
                        yield break;
                    }

                    var go = ObjectPool.Instance.PopTank (spawnStack.Pop (), spawnPos [posIndex], spawnRotation);
                    NetworkServer.Spawn (go);
                    var enemy = go.GetComponent<EnemyHandler> ();
                    runningEnemys.Add (enemy);

                    enemy.RpcBorn ();
                    // A new tank takes the spawner's current pause state so it does not act during
                    // a pause.
                    if (isPause) {
                        enemy.RpcPause ();
                    }
                    else {
                        enemy.RpcContinue ();
                    }
                    //判断加载是否成功
                    yield return new WaitForSeconds(0.1f);
                    // After 0.1 s a tank above y=1, or more than 4 units from its point (squared
                    // distance 16), counts as a failed placement: it goes back to the pool, its
                    // type goes back on the stack, and a single retry is started.
                    if (go.transform.position.y > 1 || Vector3.SqrMagnitude(spawnPos[posIndex] - go.transform.position) > 16) {
                        enemy.RpcPushed ();
                        ObjectPool.Instance.PushTank (go, enemy.enemyType);

                        runningEnemys.Remove (enemy);
                        spawnStack.Push (enemy.enemyType);

                        cors.Add (StartCoroutine (SpawnEnemy ()));
                    }
                }
            }
        }

        private bool IsEnemyInSpawnPos(int posIndex){
            foreach (var e in runningEnemys) {
                // A squared distance of 1 or less means within 1 unit of the spawn point.
                if (Vector3.SqrMagnitude (e.transform.position - spawnPos [posIndex]) <= 1) {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
