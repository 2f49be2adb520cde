/*
 * Sets any single player-data key to any value by yielding one generic player-data event with the
 * given key and value.
 */
using System.Collections.Generic;
using JalveRa.Interfaces;

namespace JalveRa.Events
{
    public class DebugSetPlayerDataEvent : IGameEvent
    {
        public string key;
        public object value; 

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield return new SetGenericPlayerDataEvent(key, value);
        }
    }
}
