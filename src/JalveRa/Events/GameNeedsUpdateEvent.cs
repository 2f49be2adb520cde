/*
 * Stores the client's CurrentVersion as the player's lastPlayedVersion by yielding one generic
 * player-data event.
 */
using System.Collections.Generic;
using JalveRa;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace JalveRa.Events
{
	public class GameNeedsUpdateEvent : IGameEvent
    {
		public string RequiredVersion;
		public string CurrentVersion;
		
		public IEnumerable<IPlayerEvent> Execute (IGameEventData data)
		{
			yield return new SetGenericPlayerDataEvent("lastPlayedVersion", CurrentVersion);
		}
    }
}
