using System.Collections.Generic;
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
    /// <summary>
    /// Overloads for progression events with one to three progression levels, with or without a
    /// score.
    /// </summary>
    public static class GA_Progression
    {
        /// <summary>
        /// This method sends a new progression event
        /// </summary>
        /// <param name="progressionStatus">Progression Status</param>
        /// <param name="progression01">Progression 01</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, IDictionary<string, object> fields)
        {
            // Unused levels are passed as null so one CreateEvent serves every overload.
            CreateEvent(progressionStatus, progression01, null, null, null, fields);
        }

        /// <summary>
        /// This method sends a new progression event
        /// </summary>
        /// <param name="progressionStatus">Progression Status</param>
        /// <param name="progression01">Progression 01</param>
        /// <param name="progression02">Progression 02</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, null, fields);
        }

        /// <summary>
        /// This method sends a new progression event
        /// </summary>
        /// <param name="progressionStatus">Progression Status</param>
        /// <param name="progression01">Progression 01</param>
        /// <param name="progression02">Progression 02</param>
        /// <param name="progression03">Progression 03</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, null, fields);
        }

        /// <summary>
        /// This method sends a new progression event
        /// </summary>
        /// <param name="progressionStatus">Progression Status</param>
        /// <param name="progression01">Progression 01</param>
        /// <param name="score">Score</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score, IDictionary<string, object> fields)
        {
            // The int score becomes an int? here, which selects the scored wrapper call.
            CreateEvent(progressionStatus, progression01, null, null, score, fields);
        }

        /// <summary>
        /// This method sends a new progression event
        /// </summary>
        /// <param name="progressionStatus">Progression Status</param>
        /// <param name="progression01">Progression 01</param>
        /// <param name="progression02">Progression 02</param>
        /// <param name="score">Score</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, score, fields);
        }

        /// <summary>
        /// This method sends a new progression event
        /// </summary>
        /// <param name="progressionStatus">Progression Status</param>
        /// <param name="progression01">Progression 01</param>
        /// <param name="progression02">Progression 02</param>
        /// <param name="progression03">Progression 03</param>
        /// <param name="score">Score</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, score, fields);
        }

        /// <summary>
        /// This method sends a new progression event
        /// </summary>
        /// <param name="progressionStatus">Progression Status</param>
        /// <param name="progression01">Progression 01</param>
        /// <param name="progression02">Progression 02</param>
        /// <param name="progression03">Progression 03</param>
        /// <param name="score">Score</param>
        private static void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score, IDictionary<string, object> fields)
        {
            // A score of 0 still counts as present and sends the scored event; only null sends the
            // plain one.
            if (score.HasValue)
            {
                GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, score.Value, fields);
            }
            else
            {
                GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03, fields);
            }
        }
    }
}
