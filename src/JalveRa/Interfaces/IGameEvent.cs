using System.Collections.Generic;

namespace JalveRa.Interfaces
{
    /// <summary>
    /// An event that only reads game state

    /// Game events are used during the game simulation and during replay simulation. 
    /// </summary>
    public interface IGameEvent
    {
        /// <summary>
        /// Execute this event.
        /// </summary>
        /// <param name="data">The game data this event reads.</param>
        IEnumerable<IPlayerEvent> Execute(IGameEventData data);
    }

    /// <summary>
    /// Read access to player and resource data, with typed getters that return defaultValue when a
    /// key is absent.
    /// </summary>
    public interface IGameEventData
    {
        object GetPlayerData(string dataKey);
        T GetPlayerData<T>(string dataKey, T defaultValue);
        object GetResourceData(string resourceKey, string dataKey);
        T GetResourceData<T>(string resourceKey, string dataKey, T defaultValue);
        /// <summary>
        /// Lets shared logic tell the server from the device while the outcome stays the same on
        /// both.
        /// </summary>
        bool IsServer { get; }
        /// <summary>
        /// Current time for the event; IPlayerEvent.Time is marked obsolete in its favour.
        /// </summary>
        long Time { get; }
    }
}
