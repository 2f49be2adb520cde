/*
 * Carries a log record as a game event that changes no player data. Origin defaults to "Backend".
 */
using System.Collections.Generic;
using JalveRa.Interfaces;
using MidaVel.Plugin.LitJson;
using JalveRa.Events;

namespace JalveRa.Events
{
    public class LogEvent : IGameEvent
    {
        public string Origin = "Backend";

        /// <summary>
        /// Levels run from most to least severe. The Severity field is a plain string and is not
        /// tied to this enum in the code.
        /// </summary>
        public enum LogSeverity
        {
            Fatal,
            Error,
            Warning,
            Info,
            Debug,
        }

        public string Severity;
        public string ExceptionType;
        public string Message;
        public string StackTrace;


        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            //This doesn't need to do anything as it's for the logging only.
            yield break;
        }

    }
}
