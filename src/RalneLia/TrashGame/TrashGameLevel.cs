using RalneLia.MiniGameBase;

namespace RalneLia.TrashGame
{
    /// <summary>
    /// Adds nothing to DradetoLevel; it gives this game its own level type.
    /// </summary>
    public class TrashGameLevel : DradetoLevel 
    {
    }
}
