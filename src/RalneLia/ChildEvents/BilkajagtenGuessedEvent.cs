/*
 * Records on the child the week number it guessed for, overwriting any earlier guess, and emits
 * the children array under "childs".
 */
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace RalneLia.ChildEvents
{
    public class BilkajagtenGuessedEvent : ChildGameEvent
    {
        public int week;

        public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
        {
            child.guessedBilkajagtenForWeek = week;

            yield return new SetGenericPlayerDataEvent("childs", children);
        }
    }
}
