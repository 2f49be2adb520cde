// Stand-in for the Unity engine (UnityEngine, CoreModule): Debug and its logger; prints to the console and keeps the
// messages so that a test can read what was logged.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(LogType logType, object message);
        void Log(LogType logType, string tag, object message);
        void Log(object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        /// <summary>
        /// Writes every message whatever logEnabled and filterLogType are set to, unlike Unity's
        /// Logger, which drops a message when logging is off or its type is filtered out.
        /// </summary>
        public void Log(LogType logType, object message) { Debug.Write(logType, message); }
        public void Log(LogType logType, string tag, object message) { Debug.Write(logType, tag + ": " + message); }
        public void Log(object message) { Debug.Write(LogType.Log, message); }
        public void LogWarning(string tag, object message) { Debug.Write(LogType.Warning, tag + ": " + message); }
        public void LogError(string tag, object message) { Debug.Write(LogType.Error, tag + ": " + message); }
        public void LogException(Exception exception) { Debug.LogException(exception); }
    }

    public static class Debug
    {
        /// <summary>What was logged since the last Clear (stand-in only: tests read it).</summary>
        public static readonly List<KeyValuePair<LogType, string>> Messages = new List<KeyValuePair<LogType, string>>();
        /// <summary>Set GAME_LOG=quiet to keep the console free of all but errors.</summary>
        public static bool PrintToConsole { get; set; } = Environment.GetEnvironmentVariable("GAME_LOG") != "quiet";
        public static ILogger unityLogger { get; } = new Logger();
        /// <summary>
        /// Always true in this stub; in Unity it is false in a player that is not a development
        /// build.
        /// </summary>
        public static bool isDebugBuild => true;

        internal static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            lock (Messages) Messages.Add(new KeyValuePair<LogType, string>(type, text));
            if (PrintToConsole || type == LogType.Error || type == LogType.Exception)
                Console.WriteLine(type == LogType.Log ? text : $"[{type}] {text}");
            Application.RaiseLog(text, type == LogType.Exception ? Environment.StackTrace : "", type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context is ignored in this stub; in Unity it marks the object the message refers to
        /// in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// These draw nothing in this stub, unlike Unity, which draws the line or ray in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        /// <summary>
        /// Does nothing in this stub, where Unity pauses the editor.
        /// </summary>
        public static void Break() { }
    }
}

namespace UnityEngine
{
    public class UnassignedReferenceException : Exception
    {
        public UnassignedReferenceException() { }
        public UnassignedReferenceException(string message) : base(message) { }
    }
}
