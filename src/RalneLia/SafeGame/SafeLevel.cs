/*
 * Safe game level type that adds nothing to DradetoLevel.
 */
using RalneLia.MiniGameBase;

namespace RalneLia.SafeGame
{
    public class SafeLevel : DradetoLevel
    {
    }
}
