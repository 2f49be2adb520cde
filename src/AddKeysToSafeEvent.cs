/*
 * Sets the target child's keysInCurrentSafe to the event's value and clears receivedKeyLastGame,
 * then writes back the whole children array; ChildGameEvent finds the child.
 */
using System.Collections.Generic;
using JalveRa.Interfaces;
using JalveRa.Events;

public class AddKeysToSafeEvent : ChildGameEvent
{
    public int keysInCurrentSafe;

    public AddKeysToSafeEvent()
    {
    }

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        // The value replaces the stored count rather than adding to it.
        child.keysInCurrentSafe = keysInCurrentSafe;
        child.receivedKeyLastGame = false;

        yield return new SetGenericPlayerDataEvent("childs", children);
    }
}
