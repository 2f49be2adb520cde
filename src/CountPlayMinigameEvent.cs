/*
 * Counts one more play of the named minigame on the child and emits the children array under
 * "childs".
 */
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

public class CountPlayMinigameEvent : ChildGameEvent
{
    public string minigameName;

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        // A missing name is seeded at 0, so its first play stores 1.
        if (!child.miniGamePlayCount.ContainsKey(minigameName))
        {
            child.miniGamePlayCount.Add(minigameName, 0);
        }

        child.miniGamePlayCount[minigameName]++;

        yield return new SetGenericPlayerDataEvent("childs", children);
    }
}
