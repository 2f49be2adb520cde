/*
 * Passes the game identity to the RalneLiaData base and adds no state of its own.
 */
using UnityEngine;
using RalneLia.MiniGameBase;

namespace RalneLia.TowerBuildingGame
{
    public class TowerBuildingGameData : RalneLiaData
    {
        public TowerBuildingGameData(MiniGameIdentity gameIdentity) : base(gameIdentity)
        {
        }
    }
}
