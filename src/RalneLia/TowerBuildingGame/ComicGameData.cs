/*
 * Comic game data that passes its game identity to the base data constructor.
 */
using UnityEngine;
using RalneLia.MiniGameBase;

namespace RalneLia.TowerBuildingGame
{
    public class ComicGameData : RalneLiaData
    {
        public ComicGameData(MiniGameIdentity gameIdentity) : base(gameIdentity)
        {
        }
    }
}
