using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace RalneLia.Tracking
{
    /// <summary>
    /// Tracks a mini game left through the back button before it ended.
    /// </summary>
    public class MiniGameAborted : IGameEvent
    {
        public string gameIdentity;
        public string birthday;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield break;
        }
    }
}
