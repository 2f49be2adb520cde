/*
 * Stores a default child in the player's "childs" array. If no children are stored, the array
 * becomes just this child. Otherwise FixDefaultChild reconciles the new child with the stored ones
 * and reuses a matching entry rather than adding a second default child. In both cases one
 * SetGenericPlayerDataEvent writes the whole array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalveRa.Interfaces;
using JalveRa.Events;
using UnityEngine;

public class CreateDefaultChildEvent : IGameEvent
{
    public Child newDefaultChild;

    public CreateDefaultChildEvent()
    {
    }
    public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
    {
        if (newDefaultChild == null)
        {
            throw new InvalidOperationException($"{this.GetType().Name} | The child passed to the event is null");
        }

        var childId = newDefaultChild.guid;

        if (childId == default(Guid) || childId == Guid.Empty)
        {
            throw new InvalidOperationException($"{this.GetType().Name} | The given child id, {childId} , passed to the event is in an inappropriate state.");
        }

        var children = data.GetPlayerData<Child[]>("childs", new Child[0]);

        // A non-empty stored array is logged as an error and repaired instead of being
        // overwritten.
        if(children.Any())
        {
            Debug.LogError($"{this.GetType().Name} | ERROR: @XQV @ZMT @KWD - Applying create default child fix. Server children count: {children.Count()}. Child guid passed to event: {newDefaultChild.guid}");
            children = FixDefaultChild(children, newDefaultChild);
        }
        else
        {
            children = new Child[] { newDefaultChild };
        }

        yield return new SetGenericPlayerDataEvent("childs", children);
    }

    /// <summary>
    /// Looks for a match in order: first a child with the same guid, then the first child that
    /// still looks untouched (isDefaultCreated, buns at the initial 1000, keys 0). A match only
    /// takes the new guid; the new child's other fields are not copied onto it. With no match, the
    /// new child is appended.
    /// </summary>
    private Child[] FixDefaultChild(Child[] children, Child newDefaultChild)
    {
        var child = children.FirstOrDefault(o => o.guid == newDefaultChild.guid);
        if(child != null)
        {
            Debug.Log($"CreateDefaultchild fix: child was already added. Will update guid");
        }
        else
        {
            child = children.FirstOrDefault(o => o.profileData.isDefaultCreated && o.buns == 1000 && o.keys == 0);
            if (child != null)
            {
                Debug.Log($"CreateDefaultchild fix: another default child existed with a different guid. Will update guid");
            }
        }

        if (child != null)
        {
            Debug.Log($"CreateDefaultchild fix: applying guid from: {child.guid}, to {newDefaultChild.guid}");
            // In the same-guid case this changes nothing, so only a default-looking match actually
            // gets a new id.
            child.guid = newDefaultChild.guid;
        }
        else
        {
            Debug.Log($"CreateDefaultchild fix: could not find or update server default child. This default child will just be added");
            children = children.Concat(new[] { newDefaultChild }).ToArray();
        }

        return children;
    }
}
