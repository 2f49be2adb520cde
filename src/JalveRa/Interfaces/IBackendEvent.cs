using System.Collections.Generic;

namespace JalveRa.Interfaces
{
    /// <summary>
    /// An event that is to be sent to the backend.
    /// </summary>
    public interface IBackendEvent
    {
        /// <summary>
        /// The payload for this event
        /// </summary>
        /// <returns>A dictionary of event data</returns>
        Dictionary<string, object> EventData();
    }
}
