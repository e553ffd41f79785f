/*
 * Helmet pickup: gives the taker a shield lasting FightingManager's playerShieldEffectTime.
 */
using UnityEngine;

namespace TankMission
{
    public class TreasureHelmet : Treasure
    {
        protected override void Taken(PlayerHandler taker)
        {
            taker.RpcSetShield(FightingManager.Instance.playerShieldEffectTime);
        }
    }
}
