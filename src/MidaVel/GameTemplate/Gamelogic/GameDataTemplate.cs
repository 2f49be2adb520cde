using System;

namespace MidaVel.GameTemplate.Gamelogic
{
    /// <summary>
    /// Data class for all game parameters
    /// </summary>
    [Serializable]
    public abstract class GameDataTemplate
    {
    }
}
