/*
 * Safe game data that only passes the game identity on to its base class.
 */
using RalneLia.MiniGameBase;

namespace RalneLia.SafeGame
{
    public class SafeGameData : RalneLiaData
    {
        public SafeGameData(MiniGameIdentity gameIdentity) : base(gameIdentity)
        {
        }
    }
}
