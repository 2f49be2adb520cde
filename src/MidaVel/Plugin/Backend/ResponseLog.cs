/*
 * Keeps a rolling log of sync events in a single PVStorage entry, as newline-separated lines of
 * "unixSeconds,action,success,reason". Each call reloads the stored text first, so separate
 * ResponseLog instances share one log, and Append writes the whole list back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MidaVel.Plugin.Backend
{
    public class ResponseLog
    {
        private const string PVSTORAGELOGADDRESS = "PVPlugin.Response.Log";
        private const uint LOG_MAX_LINES = 30;
        private List<string> loglist;
        private readonly DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public ResponseLog()
        {
        }


        public enum SyncAction
        {
            SYNC_CALLED,
            SYNC_PROGRESS,
            SYNC_END
        }

        public void Append(SyncAction action, bool success, string reason)
        {
            LoadLogAsListOfLines();

            // Drops the oldest lines until there is room for one more, so 30 stored lines become
            // 29 and the log holds at most 30 after the add.
            while (loglist.Count >= LOG_MAX_LINES)
            {
                loglist.RemoveAt(0);
            }

            loglist.Add(getTimestamp() + "," + action + "," + success + "," + reason);

            //Save to local:
            PVStorage.SetString(PVSTORAGELOGADDRESS, LogLinesToString());
        }

        public string GetLog()
        {
            LoadLogAsListOfLines();
            return LogLinesToString();
        }

        private string LogLinesToString()
        {
            return loglist.Aggregate((i, j) => i + "\n" + j);
        }

        private void LoadLogAsListOfLines()
        {
            //Try load from local:
            string logStr = PVStorage.GetString(PVSTORAGELOGADDRESS, string.Empty);
            // Split always returns at least one element, so loglist is never empty and Aggregate
            // in LogLinesToString does not throw.
            var logArr = logStr.Split('\n');
            loglist = new List<string>(logArr);
        }

        private int getTimestamp()
        {
            return (int) (DateTime.UtcNow - epochStart).TotalSeconds;
        }
    }
}
