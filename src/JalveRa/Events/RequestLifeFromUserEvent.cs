/*
 * Asks another player for a life by yielding one NotifyUserEvent tagged "LifeRequested". It is
 * addressed through an EventReceiver built from ReceiverFacebookId and carries the sender's
 * Facebook id.
 */
using System.Collections.Generic;
using JalveRa;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace JalveRa.Events
{
    public class RequestLifeFromUserEvent : IGameEvent
    {
        public string SenderFacebookId;
        public string ReceiverFacebookId;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield return new NotifyUserEvent
            {
                Notification = "LifeRequested",
                Receiver = new EventReceiver(ReceiverFacebookId),
                SenderFacebookId = SenderFacebookId,
            };
        }
    }
}
