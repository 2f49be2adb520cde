/*
 * Removes the child whose guid equals childId from the player's "childs" array and writes back the
 * filtered array; ChildGameEvent throws first if no child matches.
 */
using System.Collections.Generic;
using System.Linq;
using JalveRa.Interfaces;
using JalveRa.Events;

public class DeleteChildEvent : ChildGameEvent
{
    public DeleteChildEvent() 
    {
    }

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child) 
    {
        children = children.Where(o => o.guid != child.guid).ToArray();

        yield return new SetGenericPlayerDataEvent("childs", children);
    }
}
