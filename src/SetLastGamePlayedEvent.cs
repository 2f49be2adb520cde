/*
 * Stores the given game name as the child's last played game, replacing the previous one, and
 * emits the children array.
 */
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

public class SetLastGamePlayedEvent : ChildGameEvent
{
    public string lastPlayedGame;

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        child.lastPlayedGame = lastPlayedGame;

        yield return new SetGenericPlayerDataEvent("childs", children);
    }
}
