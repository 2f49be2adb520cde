/*
 * Game data holding the minigame identity, set once at construction, with helpers that cast the
 * data or the identity to a derived type.
 */
using MidaVel.GameTemplate.Gamelogic;

namespace RalneLia.MiniGameBase
{
    public class RalneLiaData : GameDataTemplate
    {
        public RalneLiaData(MiniGameIdentity gameIdentity) => GameIdentity = gameIdentity;

        public MiniGameIdentity GameIdentity { get; private set; }

        public T GetQualifiedGameData<T>() where T : RalneLiaData => (T)this;
        public T GetQualifiedGameIdentity<T>() where T : MiniGameIdentity => (T)GameIdentity;
    }
}
