// Stand-in for the Adjust SDK (com.adjust.sdk, an attribution service that is not rebuilt): it records the configuration it was started with and the events it is sent (Adjust.StandIn), and sends nothing.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment) { AppToken = appToken; Environment = environment; }
        public string AppToken { get; }
        public AdjustEnvironment Environment { get; }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken) { EventToken = eventToken; }
        public string EventToken { get; }
    }

    public static class Adjust
    {
        public static void start(AdjustConfig config) { StandIn.Config = config; }
        public static void trackEvent(AdjustEvent adjustEvent) { StandIn.Tracked.Add(adjustEvent.EventToken); }

        /// <summary>What the stand-in was sent (not an Adjust API): tests read it.</summary>
        public static class StandIn
        {
            public static AdjustConfig Config { get; internal set; }
            public static readonly List<string> Tracked = new List<string>();
        }
    }
}
