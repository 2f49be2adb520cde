/*
 * Gives the child one key, marks it as having received a key last game, and emits the children
 * array.
 */
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

public class KeyEarnedEvent : ChildGameEvent
{
    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        child.keys++;
        child.receivedKeyLastGame = true;

        yield return new SetGenericPlayerDataEvent("childs", children);
    }
}
