/*
 * Passes vouchersEarned unchanged into one EarnVoucherPointsPlayerEvent, the only player event
 * this game event yields.
 */
using System.Collections.Generic;
using JalveRa;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace MidaVel.Plugin
{
    public class DoubleVoucherAdWatchedEvent : IGameEvent
    {
        public uint vouchersEarned;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield return new EarnVoucherPointsPlayerEvent(vouchersEarned);
        }
    }
}
