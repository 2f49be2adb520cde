/*
 * Accepted as a game event but yields no player events; enumeration ends immediately.
 */
using System.Collections.Generic;
using JalveRa;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace JalveRa.Events
{
	public class InviteFriendsEvent : IGameEvent
    {
        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield break;
        }
    }
}
