/*
 * Base for events that act on one existing child. It resolves childId against the player's
 * "childs" array and passes both the array and the matched element to the subclass overload, so a
 * subclass can change that element in place and write back the same array.
 */
using System;
using System.Collections.Generic;
using JalveRa.Interfaces;
using JalveRa.Events;
using System.Linq;

public abstract class ChildGameEvent : IGameEvent
{
    public Guid childId;

    /// <summary>
    /// This method is not an iterator, so the id and lookup checks throw as soon as it is called.
    /// </summary>
    public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
    {
        if (childId == default(Guid) || childId == Guid.Empty)
        {
            throw new InvalidOperationException($"error in: {GetType().Name}. The given child id, {childId}, passed to the event is in an inappropriate state.");
        }

        var children = data.GetPlayerData<Child[]>("childs", new Child[0]);

        var child = children.FirstOrDefault(o => o.guid == childId);

        if (child == null)
        {
            throw new ArgumentException($"error in: {GetType().Name}. No child with given child id: {childId.ToString()} was found. Event cannot continue");
        }

        return Execute(data, children, child);
    }

    public abstract IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child);
}
