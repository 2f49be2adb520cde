// Stand-in for the OneSignal SDK (OneSignal, a push notification service that is not rebuilt): it records each notification it is asked to post (OneSignal.StandIn.Posted), and sends nothing.
using System.Collections.Generic;

public static class OneSignal
{
    public static void PostNotification(Dictionary<string, object> data) { StandIn.Posted.Add(data); }

    /// <summary>What the stand-in was sent (not a OneSignal API): tests read it.</summary>
    public static class StandIn
    {
        public static readonly List<Dictionary<string, object>> Posted = new List<Dictionary<string, object>>();
    }
}
