/*
 * Base for pickups pooled by TreasureManager. It bobs its first child up and down. On the host,
 * the first Player trigger applies the pickup's effect through Taken and tells the player to hide
 * this pool slot.
 */
using UnityEngine;

namespace TankMission
{
    /// <summary>
    /// 场景中漂浮的宝物
    /// </summary>
    public abstract class Treasure : MonoBehaviour
    {
        public float floatHight = 1, floatSpeed = 1;

        public int priority;

        private float floatCenterY;

        private Transform rendererTran;

        [HideInInspector]
        public int index;

        //是否已被获得，防止频繁触发
        private bool hasTaken;

        private void Awake()
        {
            // Index 0 is this object's own transform, so [1] is the first child, the part that
            // bobs.
            rendererTran = GetComponentsInChildren<Transform>()[1];
            floatCenterY = rendererTran.localPosition.y;
        }

        private void OnEnable()
        {
            // Reset on each activation because TreasureManager reuses the same instance via
            // SetActive.
            hasTaken = false;
        }

        private void Update()
        {
            Vector3 pos = rendererTran.localPosition;
            pos.y = floatCenterY + Mathf.Sin(Time.time * floatSpeed) * floatHight;
            rendererTran.localPosition = pos;
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            if (hasTaken) return;
            if (FightingManager.Instance.isHost && other.tag == "Player")
            {
                hasTaken = true;
                PlayerHandler player = other.GetComponent<PlayerHandler>();
                if (player)
                {
                    Taken(player);
                    player.RpcHideTreasure(index);
                }
            }
        }

        protected abstract void Taken(PlayerHandler taker);
        
    }
}
