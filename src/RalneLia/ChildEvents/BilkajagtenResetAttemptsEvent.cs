/*
 * Clears the child's attempt counts and sets its guessed week to -1, the value used here for no
 * guess, then emits the children array.
 */
using System.Collections.Generic;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace RalneLia.ChildEvents
{
    public class BilkajagtenResetAttemptsEvent : ChildGameEvent
    {
        public override IEnumerable<IPlayerEvent> Execute(IGameEventData data, Child[] children, Child child)
        {
            child.bilkajagtenAttempts.Clear();
            child.guessedBilkajagtenForWeek = -1;

            yield return new SetGenericPlayerDataEvent("childs", children);
        }
    }
}
