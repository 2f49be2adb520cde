/*
 * Carries the game identity and birthday of a finished minigame; executing it yields no events, so
 * player data does not change.
 */
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace RalneLia.Tracking
{
    public class MiniGameCompleted : IGameEvent
    {
        public string gameIdentity;
        public string birthday;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield break;
        }
    }
}
