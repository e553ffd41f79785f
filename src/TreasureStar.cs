/*
 * Star pickup: calls Upgrade(false) on the tank that took it.
 */
using UnityEngine;

namespace TankMission
{
    public class TreasureStar : Treasure
    {
        protected override void Taken(PlayerHandler taker)
        {
            taker.Upgrade(false);
        }
    }
}
