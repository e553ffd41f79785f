/*
 * Clock pickup: calls FightingManager.ClockTaken whoever took it.
 */
using UnityEngine;

namespace TankMission
{
    public class TreasureClock : Treasure
    {
        protected override void Taken(PlayerHandler taker)
        {
            FightingManager.Instance.ClockTaken();
        }
    }
}
