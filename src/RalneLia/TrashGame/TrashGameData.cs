using RalneLia.MiniGameBase;

namespace RalneLia.TrashGame
{
    /// <summary>
    /// Adds nothing to RalneLiaData; it gives this game its own data type.
    /// </summary>
    public class TrashGameData : RalneLiaData
    {
        public TrashGameData(MiniGameIdentity gameIdentity) : base(gameIdentity)
        {}
    }
}
