/*
 * Tank pickup: adds a tank for the taker's side via FightingManager.AddPlayerTank.
 */
using UnityEngine;

namespace TankMission
{
    public class TreasureTank : Treasure
    {
        protected override void Taken(PlayerHandler taker)
        {
            FightingManager.Instance.AddPlayerTank(taker.tankType);
        }
    }
}
