/*
 * Replaces a stored child with the caller's edited object, matched by guid, and writes back the
 * whole "childs" array. The edited object is stored as given, so every field comes from the
 * caller, not just the changed ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalveRa.Interfaces;
using JalveRa.Events;

public class EditChildEvent : IGameEvent
{
    public Child editedChild;

    public EditChildEvent()
    {
    }
    public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
    {
        if (editedChild == null)
        {
            throw new InvalidOperationException($"{this.GetType().Name} | The child passed to the event is null");
        }

        if (editedChild.guid == default(Guid) || editedChild.guid == Guid.Empty)
        {
            throw new InvalidOperationException($"{this.GetType().Name} | The given child id, {editedChild.guid} , passed to the event is in an inappropriate state.");
        }

        var children = data.GetPlayerData<Child[]>("childs", new Child[0]);

        // SingleOrDefault throws InvalidOperationException if two stored children share this guid,
        // instead of picking one.
        var child = children.SingleOrDefault(o => o.guid == editedChild.guid);

        if (child == null)
        {
            throw new ArgumentException($"{this.GetType().Name} | No child with given child id: {editedChild.guid.ToString()} was found. Event cannot continue");
        }

        var childIndex = Array.IndexOf(children, child);

        // This overwrites the slot in the array returned by GetPlayerData; no copy is made here.
        children[childIndex] = editedChild;

        yield return new SetGenericPlayerDataEvent("childs", children);
    }
}
