/*
 * Opens a safe for the child: adds the safe's bun reward and one gem, takes eight keys, counts the
 * opening, and emits the children array.
 */
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

public class OpenSafeEvent : ChildGameEvent
{
    public SafeProgression openedSafe;

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        child.buns += openedSafe.bunReward;
        child.gems++;
        child.keys -= 8;
        child.safesOpened++;

        yield return new SetGenericPlayerDataEvent("childs", children);
    }
}
