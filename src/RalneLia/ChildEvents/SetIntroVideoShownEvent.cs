/*
 * Marks that the child has seen the intro video and emits the children array under "childs".
 */
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace RalneLia.ChildEvents
{
    public class SetIntroVideoShownEvent : ChildGameEvent
    {
        public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
        {
            child.hasSeenIntroVideo = true;

            yield return new SetGenericPlayerDataEvent("childs", children);
        }
    }
}
