/*
 * Works on player data as a whole rather than on a child, setting the "userCompletedLoginFlow"
 * flag to true.
 */
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace RalneLia.ChildEvents
{
    public class SetUserCompletedLoginFlow : IGameEvent
    {
        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield return new SetGenericPlayerDataEvent("userCompletedLoginFlow", true);
        }
    }
}
