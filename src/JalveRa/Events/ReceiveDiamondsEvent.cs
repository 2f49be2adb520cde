/*
 * Grants Amount diamonds by yielding one ReceiveDiamondsPlayerEvent. Amount is a uint, so it
 * cannot be negative.
 */
using System.Collections.Generic;
using JalveRa;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace JalveRa.Events
{
	public class ReceiveDiamondsEvent : IGameEvent
    {

        public ReceiveDiamondsEvent()
        {
        }

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield return new ReceiveDiamondsPlayerEvent(Amount);
        }
        public uint Amount;

    }
}
