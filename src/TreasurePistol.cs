/*
 * Pistol pickup: calls Upgrade(true) on the tank that took it.
 */
using UnityEngine;

namespace TankMission
{
    public class TreasurePistol : Treasure
    {
        protected override void Taken(PlayerHandler taker)
        {
            taker.Upgrade(true);
        }
    }
}
