/*
 * Merges one LevelPlayCount into the child's list, matched by gameName, and emits the children
 * array under "childs".
 */
using System.Collections.Generic;
using System.Linq;
using JalveRa.Events;
using JalveRa.Interfaces;

public class LevelsPlayedChangeEvent : ChildGameEvent
{
    public LevelPlayCount levelsPlayedUpdate;

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        var existing = child.levelPlayCount.FirstOrDefault(o => o.gameName == levelsPlayedUpdate.gameName);
        // A match keeps its own object and gameName and copies over only the two counters.
        if (existing != null)
        {
            existing.hasPlayed = levelsPlayedUpdate.hasPlayed;
            existing.timesPlayedWithoutKey = levelsPlayedUpdate.timesPlayedWithoutKey;

        }
        else
        {
            // With no match, the update object itself is appended, in a new array one element
            // longer.
            child.levelPlayCount = child.levelPlayCount.Concat(new[] { levelsPlayedUpdate }).ToArray();
        }

        yield return new SetGenericPlayerDataEvent("childs", children);
    }
}
