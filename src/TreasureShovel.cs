/*
 * Shovel pickup: calls FightingManager.ShovelTaken whoever took it.
 */
using UnityEngine;

namespace TankMission
{
    public class TreasureShovel : Treasure
    {
        protected override void Taken(PlayerHandler taker)
        {
            FightingManager.Instance.ShovelTaken();
        }
    }
}
