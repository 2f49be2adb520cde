/*
 * At game start, stores the client's CurrentVersion as lastPlayedVersion and its DeviceId as
 * deviceId. Both keys go in one generic player-data event built from a dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using JalveRa.Interfaces;
using JalveRa.Events;

namespace JalveRa
{
    public class StartGameEvent : IGameEvent
    {
        public string CurrentVersion;
        public string DeviceId;
        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
			Dictionary<string, object> playerData = new Dictionary<string, object> ();

			playerData.Add("lastPlayedVersion", CurrentVersion);
			playerData.Add("deviceId", DeviceId);

            yield return new SetGenericPlayerDataEvent(playerData);
        }
    }
}
