using System;
using System.Collections.Generic;
using JalveRa.Interfaces;
using UnityEngine;

namespace MidaVel.Plugin.Backend
{
    /// <summary>
    /// Named notifications with an object payload, shared by the whole app. Listeners may register
    /// or unregister while a notification is being dispatched; one removed mid-dispatch is not
    /// called.
    /// </summary>
    public class Notifications
    {
        public const string OpenPopup = "OpenPopup";
        public const string LoginStatusChanged = "LoginStatusChanged";
        public const string PlayerDataUpdated = "PlayerDataUpdated";
        public const string ForceSync = "ForceSync";

        private static Notifications instance;

        public static Notifications Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Notifications();
                }
                return instance;
            }
        }

        /// <summary>
        /// The game backend sets this to receive the game events dispatched through
        /// DispatchGameEvent.
        /// </summary>
        public Action<IGameEvent> GameEventHandler { get; set; }

        private readonly Dictionary<string, List<NotificationCallback>> listeners = new Dictionary<string, List<NotificationCallback>>();

        public void Register(string notification, NotificationCallback callback)
        {
            List<NotificationCallback> callbacks;
            if (!listeners.TryGetValue(notification, out callbacks))
            {
                callbacks = new List<NotificationCallback>();
                listeners[notification] = callbacks;
            }
            callbacks.Add(callback);
        }

        public void Unregister(string notification, NotificationCallback callback)
        {
            List<NotificationCallback> callbacks;
            if (listeners.TryGetValue(notification, out callbacks))
            {
                callbacks.Remove(callback);
            }
        }

        /// <summary>
        /// Calls the listeners in the order they registered. A listener registered during the
        /// dispatch is first called on the next one.
        /// </summary>
        public void Dispatch(string notification, object payload = null)
        {
            List<NotificationCallback> callbacks;
            if (!listeners.TryGetValue(notification, out callbacks))
            {
                return;
            }
            foreach (var callback in callbacks.ToArray())
            {
                if (callbacks.Contains(callback))
                {
                    callback(payload);
                }
            }
        }

        /// <summary>
        /// The callback runs on the next dispatch of the notification only.
        /// </summary>
        public static void RegisterOneShot(string notification, NotificationCallback callback)
        {
            NotificationCallback oneShot = null;
            oneShot = payload =>
            {
                Instance.Unregister(notification, oneShot);
                callback(payload);
            };
            Instance.Register(notification, oneShot);
        }

        /// <summary>
        /// Hands the event to the game backend. Without a backend the event is dropped with an
        /// error.
        /// </summary>
        public void DispatchGameEvent(IGameEvent gameEvent)
        {
            if (GameEventHandler == null)
            {
                Debug.LogError("No game backend to receive " + gameEvent.GetType().Name);
                return;
            }
            GameEventHandler(gameEvent);
        }
    }
}
