/*
 * Sets the child's selected tower castle to the given name and emits the children array under
 * "childs".
 */
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

public class UpdateCastleSelectionEvent : ChildGameEvent
{
    public string selectedCastle;

    public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
    {
        child.towerSelectedCastle = selectedCastle;

        yield return new SetGenericPlayerDataEvent("childs", children);   
    }
}
