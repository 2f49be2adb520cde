using UnityEngine;

namespace MidaVel.Plugin.Backend
{
    /// <summary>
    /// The plugin's log, written to the Unity console.
    /// </summary>
    public static class PVLog
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// Colours the message with rich text.
        /// </summary>
        public static void Log(string message, Color color)
        {
            Debug.Log("<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + message + "</color>");
        }

        public static void LogError(string message)
        {
            Debug.LogError(message);
        }
    }
}
