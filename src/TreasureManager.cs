/*
 * Pools one instance of each treasure prefab and places them in the scene. On each enemy kill, a
 * 1-in-probability roll picks a priority-weighted prefab index and an open map cell, then passes
 * both with the kill position to player1.RpcSetTreasure. SetTreasure arcs that instance from the
 * kill point to the cell, SetRewardTreasure flies one to the player, and HideTreasure deactivates
 * one. SetTreasure and HideTreasure build the pool on first use if ResetTreasures has not.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace TankMission
{
    public class TreasureManager : MonoBehaviour
    {
        [Header("宝物")]
        public GameObject[] treasuresPre;

        public Transform rewardTreasureSpawnPos;

        /// <summary>
        /// 每摧毁一辆坦克出现宝物的概率
        /// </summary>
        [Header("1/每摧毁一辆坦克出现宝物的概率")]
        public int probability = 3;

        public float treaMoveDuration = 2;

        public float treaJumpHight = 5;

        public float rewardTreasureMoveDuration = 2f;

        public static TreasureManager Instance { get; private set; }


        //实例化出来的宝物
        private List<GameObject> treasuresInstance = new List<GameObject>();

        //此列表中存放宝物的下标，根据其重要性设置其此宝物在其中的概率
        private List<int> treasureIndexList = new List<int>();

        private bool hasInit;

        private void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            FightingManager.Instance.OnEnemyDestroyed += OnEnemyDestroyed;
        }

        /// <summary>
        /// 初始化或者重置宝物的状态
        /// </summary>
        public void ResetTreasures()
        {
            if (!hasInit)
            {
                InitTreasure();
                hasInit = true;
            }

            foreach (var item in treasuresInstance)
            {
                item.SetActive(false);
                
            }

        }

        //生成各种宝物
        private void InitTreasure()
        {
            for (int i = 0; i < treasuresPre.Length; i++)
            {
                GameObject treasure = Instantiate(treasuresPre[i]);
                // Stored so a pickup can tell players which pool slot to hide.
                treasure.GetComponent<Treasure>().index = i;
                treasuresInstance.Add(treasure);
                // Each prefab's index is added priority times. Priorities 3 and 1 give [0,0,0,1],
                // so prefab 0 is drawn three times in four. A prefab with priority 0 never drops
                // but still gets a pooled instance.
                int number = treasure.GetComponent<Treasure>().priority;
                for (int j = 0; j < number; j++)
                    treasureIndexList.Add(i);
            }
        }

        /// <summary>
        /// 当摧毁对方坦克时
        /// </summary>
        public void OnEnemyDestroyed(TankType player, EnemyHandler enemy)
        {
            // Integer Random.Range excludes the max, so 0 comes up once in probability rolls: one
            // in three for 3, every time for 1.
            if (Random.Range(0, probability) == 0)
            {
                FightingManager.Instance.player1.RpcSetTreasure(treasureIndexList[Random.Range(0, treasureIndexList.Count)], GetAppearPos(), enemy.transform.position);
            }
        }

        /// <summary>
        /// 添加没有到达其实际位置的宝物
        /// <param name="treaIndex">宝物的种类</param>
        /// <param name="pos">宝物出现的位置</param>
        /// <param name="startPos">敌人被摧毁的位置</param>
        /// </summary>
        public void SetTreasure(int treaIndex, Vector3 pos, Vector3 startPos)
        {
            if (!hasInit)
            {
                InitTreasure();
                hasInit = true;
                foreach (var item in treasuresInstance)
                {
                    item.SetActive(false);
                }
            }
            treasuresInstance[treaIndex].SetActive(true);
            treasuresInstance[treaIndex].transform.position = startPos;
            treasuresInstance[treaIndex].transform.DOMoveX(pos.x, treaMoveDuration);
            treasuresInstance[treaIndex].transform.DOMoveZ(pos.z, treaMoveDuration);
            // X and Z travel over the whole duration, while Y rises to treaJumpHight in the first
            // 40% and falls to 0 with InQuad in the last 60%. With 2 seconds that is 0.8 up and
            // 1.2 down.
            treasuresInstance[treaIndex].transform.DOMoveY(treaJumpHight, treaMoveDuration * 0.4f).OnComplete(() => treasuresInstance[treaIndex].transform.DOMoveY(0, treaMoveDuration * 0.6f).SetEase(Ease.InQuad));
        }

        public void SetRewardTreasure(TreasureType treaType)
        {
            // Indexed by the enum value, so TreasureType order must match treasuresPre.
            var trea = treasuresInstance[(int)treaType];
            trea.SetActive(true);
            trea.transform.position = rewardTreasureSpawnPos.position;
            trea.transform.DOMove(FightingManager.Instance.player1.transform.position, rewardTreasureMoveDuration);
        }

        /// <summary>
        /// 隐藏宝物
        /// </summary>
        /// <param name="treaIndex"></param>
        public void HideTreasure(int treaIndex)
        {
            if (!hasInit)
            {
                InitTreasure();
                hasInit = true;
                foreach (var item in treasuresInstance)
                {
                    item.SetActive(false);
                }

            }
            treasuresInstance[treaIndex].SetActive(false);
        }

        private Vector3 GetAppearPos()
        {
            //计算宝物出现的位置
            MapElement[,] map = GameMapManager.GetInstance().currentMap;
            // Starts from a random row in 1..rows-1 and, in each row, a random column, scanning
            // forward for a cell that is neither IronFull nor Water. Row 0 and cells before the
            // start points are never checked, and if no cell fits, the 0,0 position is used.
            for (int j = Random.Range(1, map.GetLength(0)); j < map.GetLength(0); j++)
            {
                for (int i = Random.Range(0, map.GetLength(0)); i < map.GetLength(0); i++)
                {
                    if (map[j, i].type != ObjectType.IronFull && map[j, i].type != ObjectType.Water)
                    {
                        return Tools.GetPosition(j, i);
                    }
                }
            }

            return Tools.GetPosition(0, 0);
        }
    }
}
