/*
 * Turtle game data type that only passes its identity to the base constructor.
 */
namespace RalneLia.TurtleGame 
{

    public class TurtleGameData : RalneLia.MiniGameBase.RalneLiaData
    {
        public TurtleGameData(MiniGameIdentity gameIdentity) : base(gameIdentity) { }
    }
}
