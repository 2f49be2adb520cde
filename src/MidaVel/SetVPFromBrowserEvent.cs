/*
 * Overwrites the player's vp key with vpToSet through one generic player-data event, rather than
 * adding to it.
 */
using JalveRa.Events;
using JalveRa.Interfaces;
using System.Collections.Generic;

namespace MidaVel
{
    public class SetVPFromBrowserEvent : IGameEvent
    {
        public uint vpToSet;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield return new SetGenericPlayerDataEvent("vp", vpToSet);
        }
        
    }
}
