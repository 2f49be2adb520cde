/*
 * Level type with a helper that casts itself to a derived level type.
 */
using MidaVel.GameTemplate.Gamelogic;

namespace RalneLia.MiniGameBase
{
    public class DradetoLevel : LevelTemplate
    {
        public T GetQualifiedLevel<T>() where T : DradetoLevel => (T)this;
    }
}
