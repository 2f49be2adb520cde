// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK, an analytics service that is not rebuilt): it records the events it
// is sent, so that a test can read them; nothing leaves the program.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static bool Initialized { get; private set; }
        public static void Initialize() { Initialized = true; }
    }
}

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        /// <summary>Every progression event sent, as "status:p1:p2:p3[:score]" (stand-in only: tests read it).</summary>
        public static readonly List<string> Sent = new List<string>();

        public static void AddProgressionEvent(GAProgressionStatus status, string p1, string p2, string p3, IDictionary<string, object> fields)
        {
            Sent.Add($"{status}:{p1}:{p2}:{p3}");
        }

        public static void AddProgressionEventWithScore(GAProgressionStatus status, string p1, string p2, string p3, int score, IDictionary<string, object> fields)
        {
            Sent.Add($"{status}:{p1}:{p2}:{p3}:{score}");
        }
    }
}
