using System;

namespace JalveRa.Interfaces
{
    /// <summary>
    /// An event that can read and modify the game state.
    /// Player events are used both in the game simulation and in replay simulation
    /// </summary>
    public interface IPlayerEvent
    {
        /// <summary>
        /// When set, the wrapper export adds a "receiver" object next to the event data.
        /// </summary>
        EventReceiver Receiver { get; set; }

        /// <summary>
        /// The false flag makes use a warning rather than a compile error.
        /// </summary>
        [Obsolete("This parameter should be replaced by using IGameEventData.Time instead", false)]
        long Time { get; set; }

        /// <summary>
        /// Executes the event for player access.
        /// </summary>
        /// <param name="data">The interface to the players data.</param>
        void Execute(IPlayerEventData data);
    }

    /// <summary>
    /// Adds write access, so only player events can change player state.
    /// </summary>
    public interface IPlayerEventData : IGameEventData
    {
        void SetPlayerData(string dataKey, object value);
    }
}
