/*
 * A UI action carrying a type and a name that yields no player events.
 */
using System.Collections.Generic;
using JalveRa.Interfaces;

namespace JalveRa.Events
{
    public class UIActionEvent : IGameEvent
    {
        public string Type;
        public string Name;
        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield break;
        }
    }
}
