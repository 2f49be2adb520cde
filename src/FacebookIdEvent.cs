/*
 * Stores the event's facebookId on the player by yielding one generic player-data event for that
 * key.
 */
using JalveRa;
using JalveRa.Interfaces;
using System.Collections.Generic;

public class FacebookIdEvent : IGameEvent
{
    public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
    {
        yield return new JalveRa.Events.SetGenericPlayerDataEvent("facebookId", facebookId);
    }

    public string facebookId;
}
