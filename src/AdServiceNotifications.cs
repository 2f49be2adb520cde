/*
 * String keys for dispatching ad events through the notification system, plus a class holding an
 * ad's format, action and location.
 */
using UnityEngine;

using System;

public class AdServiceNotifications
{
    public class NotificationIds
    {
        public const string AdWatched = "ad was watched to end";
        public const string AdClosed = "ad was closed";
        public const string AdStarted = "ad playback started";
        public const string AdNotAvailable = "no ad was available at request";
        public const string AdError = "there was an error with an ad";
    }

    public class AdServiceNotificationData
    {
        public OblaTia.AdFormat Type;
        public OblaTia.AdAction Action;
        public OblaTia.AdLocation Location;
    }
}
