/*
 * Replaces the child's selected items with the event's own dictionary object, not a copy, then
 * emits the children array.
 */
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

public class SetSelectedItemsEvent : ChildGameEvent
{
    public Dictionary<string, string> selectedItems;

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        child.selectedItems = selectedItems;

        yield return new SetGenericPlayerDataEvent("childs", children);
    }
}
