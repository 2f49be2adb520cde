using System;
using System.Collections.Generic;
using UnityEngine;

namespace MidaVel.Analytics
{
    /// <summary>
    /// Schedules the game's push notifications through OneSignal, from the notification templates
    /// set up there, and only while the player has push notifications switched on.
    /// </summary>
    public class OneSignalController : Singleton<OneSignalController>
    {
        public static bool UserAcceptsNotifications
        {
            get { return PlayerUtility.Settings.PushNotifications; }
        }

        [Serializable]
        public class NotificationKey
        {
            public string name;
            public string ID;
        }

        /// <summary>
        /// The OneSignal template ids by name; the ids belong to the OneSignal app and are
        /// placeholders to fill in.
        /// </summary>
        public static class DataKey
        {
            public static readonly List<NotificationKey> notifications = new List<NotificationKey>
            {
                new NotificationKey { name = "SpinTheWheelIsReady", ID = "YOUR_SPIN_THE_WHEEL_TEMPLATE_ID" },
            };
        }

        public class PushNotification
        {
            public readonly string templateId;

            public PushNotification(string templateId)
            {
                this.templateId = templateId;
            }
        }

        /// <summary>
        /// Asks OneSignal to send the notification to this device after the delay in seconds.
        /// </summary>
        public void PostNotification(PushNotification notification, float delay)
        {
            if (!UserAcceptsNotifications)
            {
                return;
            }

            OneSignal.PostNotification(new Dictionary<string, object>
            {
                { "template_id", notification.templateId },
                { "send_after", DateTime.UtcNow.AddSeconds(delay).ToString("u") },
            });
        }
    }
}
