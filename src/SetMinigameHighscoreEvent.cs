/*
 * Writes the given score under its key in the child's highscores and emits the children array
 * under "childs".
 */
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

public class SetMinigameHighscoreEvent : ChildGameEvent
{
    public string highscoreKey;
    public int highscore;

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        if (!child.highscores.ContainsKey(highscoreKey))
            child.highscores.Add(highscoreKey, 0);

        // The score is replaced even when it is lower than the stored one.
        child.highscores[highscoreKey] = highscore;

        yield return new SetGenericPlayerDataEvent("childs", children);
    }
}
