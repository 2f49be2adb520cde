/*
 * Validates a new child and appends it to the player's "childs" array, then emits one
 * SetGenericPlayerDataEvent that writes back the whole array. The checks run in order: null child,
 * empty guid, duplicate guid, then the cap of six children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalveRa.Interfaces;
using JalveRa.Events;

public class AddChildEvent : JalveRa.Interfaces.IGameEvent
{
    public Child newChild;

    public AddChildEvent()
    {
    }

    /// <summary>
    /// This is an iterator, so none of the checks run and nothing is thrown until the returned
    /// sequence is enumerated.
    /// </summary>
    public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
    {
        if (newChild == null)
        {
            throw new InvalidOperationException($"{this.GetType().Name} | The child passed to the event is null");
        }

        if (newChild.guid == default(Guid) || newChild.guid == Guid.Empty)
        {
            throw new ArgumentException($"{this.GetType().Name} | The given id: {newChild.guid.ToString()} , for the new child is not allowed");
        }

        // A missing "childs" entry is read as an empty array, so the first child is always
        // accepted.
        var children = data.GetPlayerData<Child[]>("childs", new Child[0]);

        if (children.Any(o => o.guid == newChild.guid))
        {
            throw new ArgumentException($"{this.GetType().Name} | The given id: {newChild.guid.ToString()} , for the new child is already in the children array");
        }

        // Because this check comes after the duplicate check, a duplicate guid with six children
        // present is reported as a duplicate rather than as the cap.
        if (children.Length >= 6)
        {
            throw new InvalidOperationException($"{this.GetType().Name} | Trying to add a child but 6 children already exists in the player data. Aborting");
        }

        // Replaces whatever boughtItems the caller set with the player-level IAP item list.
        newChild.boughtItems = data.GetPlayerData<string[]>("itemsBoughtThroughIAP", new string[0]);

        children = children.Concat(new[] {newChild}).ToArray();

        yield return new SetGenericPlayerDataEvent("childs", children);
    }
}
