/*
 * Ice tile trigger that, on the host only, makes tanks slide while they touch it. A static table
 * shared by every tile counts how many ice triggers each tank overlaps. Friction is lowered on a
 * tank's first entry and restored only when it leaves the last tile. Lowering sets a low Rigidbody
 * drag and turns gravity off, clears the enemy behavior tree's MoveAfterRotate flag, and sends
 * player tanks an RPC with the new drag; restoring undoes each step.
 */
using BehaviorDesigner.Runtime;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace TankMission
{
    public class IceEffecter : NetworkBehaviour
    {
        /// <summary>
        /// Example: a tank enters tile A (count 1, friction lowered), then tile B (count 2).
        /// Leaving A drops the count to 1 with no change, and leaving B drops it to 0, which
        /// restores friction and removes the entry.
        /// </summary>
        private static Dictionary<GameObject, int> enterTanks = new Dictionary<GameObject, int>();
       
        private const float tankDefaultDrag = 3f;
        private const float tankEnterDrag = 1f;
        private const float enemyAccMul = 0.2f;
        private static float reEnemyAccMul = 1 / enemyAccMul;

        private void Start()
        {
            // Turns the tile off when there is no FightingManager; the triggers check enabled, as
            // they still reach a disabled component.
            if (FightingManager.Instance == null)
            {
                enabled = false;
                return;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!enabled || !FightingManager.Instance.isHost)
                return;
            string tag = other.tag;
            GameObject go = other.gameObject;
            // enterTank用做计数器
            if (tag == "Player" || tag == "Enemy")
            {
                if (!enterTanks.ContainsKey(go))
                {
                    ReduceTankFriction(go);
                    enterTanks.Add(go, 0);
                }
                // The first entry is counted as well, so the matching exit brings the count back
                // to zero.
                enterTanks[go]++;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (!enabled || !FightingManager.Instance.isHost)
                return;
            string tag = other.tag;
            GameObject go = other.gameObject;
            if (tag == "Player" || tag == "Enemy")
            {
                if (enterTanks.ContainsKey(go))
                {
                    if (--enterTanks[go] <= 0)
                    {
                        RevertTankFriction(go);
                        enterTanks.Remove(go);
                    }
                }
            }
        }

        /// <summary>
        /// Drops all counts without restoring any tank's drag or gravity.
        /// </summary>
        public static void Clear()
        {
            enterTanks.Clear();
        }

        /// <summary>
        /// Restores one tank and forgets its count at once, whatever the count was; tanks not in
        /// the table are left untouched.
        /// </summary>
        public static void Remove(GameObject tank)
        {
            if (enterTanks.ContainsKey(tank))
            {
                enterTanks.Remove(tank);
                RevertTankFriction(tank);
            }
        }

        // 让坦克不再受摩擦力影响
        private static void ReduceTankFriction(GameObject tank)
        {
            if (tank.tag == "Enemy")
            {
                tank.GetComponent<BehaviorTree>().SetVariableValue("MoveAfterRotate", false);
            }
            else
            {
                // 通知客户端修改阻力
                PlayerHandler ph = tank.GetComponent<PlayerHandler>();
                if (ph)
                    ph.RpcEnterIce(tankEnterDrag);
            }
            Rigidbody rb = tank.GetComponent<Rigidbody>();
            rb.drag = tankEnterDrag;
            rb.useGravity = false;
        }

        private static void RevertTankFriction(GameObject tank)
        {
            if (tank.tag == "Enemy")
            {
                tank.GetComponent<BehaviorTree>().SetVariableValue("MoveAfterRotate", true);
            }
            else
            {
                PlayerHandler ph = tank.GetComponent<PlayerHandler>();
                if (ph)
                    ph.RpcExitIce(tankDefaultDrag);
            }
            Rigidbody rb = tank.GetComponent<Rigidbody>();
            rb.drag = tankDefaultDrag;
            rb.useGravity = true;
        }
    }
}
