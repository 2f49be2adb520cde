/*
 * Identifies the target of an event by Facebook id or player id. SELF is a shared instance with
 * neither set. ToString prefers PlayerId, then FacebookId, then the default type name.
 */
namespace JalveRa.Interfaces
{
    public class EventReceiver
    {
        public readonly static EventReceiver SELF = new EventReceiver();

        public readonly string FacebookId;

        public string PlayerId;

        public EventReceiver()
        {

        }

        public EventReceiver(string facebookId)
        {
            this.FacebookId = facebookId;
        }

        public override string ToString()
        {
			if(!string.IsNullOrEmpty(PlayerId))
			{
				return "Player " + PlayerId;
			}

			if(!string.IsNullOrEmpty(FacebookId))
			{
				return "FB " + FacebookId;
			}

			return base.ToString();
        }
    }
}
