/*
 * Records when the daily spin happened by yielding one generic player-data event that stores the
 * current Unix time in seconds under dailySpinTimestamp.
 */
using System.Collections.Generic;
using JalveRa.Interfaces;
using JalveRa.Events;

public class DailySpinEvent : IGameEvent {
    public DailySpinEvent() { }


    public IEnumerable<IPlayerEvent> Execute(IGameEventData data) {

        long currentTime = BaseEvent.GetTime;

        var dict = new Dictionary<string, object>();
        dict.Add("dailySpinTimestamp", currentTime);

        yield return new SetGenericPlayerDataEvent(dict);
    }
}
