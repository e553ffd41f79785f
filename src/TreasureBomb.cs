/*
 * Bomb pickup: reports the taker's tank type to FightingManager.BombTaken.
 */
using UnityEngine;

namespace TankMission
{
    public class TreasureBomb : Treasure
    {
        protected override void Taken(PlayerHandler taker)
        {
            FightingManager.Instance.BombTaken(taker.tankType);
        }
    }
}
