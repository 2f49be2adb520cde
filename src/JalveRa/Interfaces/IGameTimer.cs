using System.Collections.Generic;

namespace JalveRa.Interfaces
{
    /// <summary>
    /// Timers implement an internal tick at certain frequency, during which they will execute some game logic.
    /// This game logic should needs to be reproducible for client and server (turn take replay on the server).
    /// 
    /// Each timer can only assume that things updated by this timer are not changed by other timers during the same tick.
    /// </summary>
    public interface IGameTimer
    {
        /// <summary>
        /// Identifies the timer.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the player events caused by this tick; the result has to be deterministic for
        /// the same data and currentTime so that a server replay matches the device.
        /// </summary>
        IEnumerable<IPlayerEvent> Tick(IGameEventData data, long currentTime);
    }
}
