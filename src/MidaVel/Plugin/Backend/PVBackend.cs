using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalveRa;
using JalveRa.Interfaces;
using MidaVel.Interface;
using UnityEngine;

namespace MidaVel.Plugin.Backend
{
    /// <summary>
    /// The game backend on the device: it signs the device in, loads the resources and the saved
    /// player, and runs every game event dispatched through Notifications on the player, which it
    /// then saves. "BackendInitialized" is dispatched once all of that is done.
    /// </summary>
    public class PVBackend : MonoBehaviour, IPVInterface
    {
        private const float TimerTickInterval = 1f;

        private readonly Dictionary<string, object> objects = new Dictionary<string, object>();
        private GameVersionData versionData;
        private LogicClassDirectory logicClasses;
        private List<IGameTimer> timers;
        private DataStore player;
        private readonly ResponseLog responseLog = new ResponseLog();
        private float nextTimerTick;

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Starts the initialization; "BackendInitialized" follows in a later frame, so listeners
        /// registered right after this call still hear it.
        /// </summary>
        public void Initialize(GameVersionData data, IEnumerable<IGameTimer> gameTimers)
        {
            versionData = data;
            timers = gameTimers.ToList();
            DontDestroyOnLoad(gameObject);
            StartCoroutine(InitializeCo());
        }

        private IEnumerator InitializeCo()
        {
            var identity = IdentityBackend.Instance != null ? IdentityBackend.Instance : gameObject.AddComponent<IdentityBackend>();
            yield return identity.Initialize();

            yield return LoadResourcesCo(ResourceHelper.LoadType.Normal);

            // The player's own progress is saved on the device, so the server is asked for the
            // player only when the device has none.
            object savedPlayer = ResourceHelper.LoadLocalResource(versionData.Player);
            if (savedPlayer == null && HasGoodToken())
            {
                yield return ResourceHelper.LoadResourceFromServerCo(versionData.Player, o => savedPlayer = o);
            }
            objects[versionData.Player.Name] = savedPlayer;

            logicClasses = new LogicClassDirectory(versionData.Assemblies);
            player = new DataStore(objects[versionData.Player.Name]);

            Notifications.Instance.GameEventHandler = ExecuteGameEvent;
            Notifications.Instance.Register(Notifications.ForceSync, OnForceSync);
            Notifications.Instance.Register(IdentityBackend.NotificationIds.IdentityCreated, OnLoginStatusChanged);
            Notifications.Instance.Register(IdentityBackend.NotificationIds.IdentityLoaded, OnLoginStatusChanged);
            Notifications.Instance.Register(IdentityBackend.NotificationIds.LoggedOut, OnLoginStatusChanged);

            IsInitialized = true;
            nextTimerTick = Time.unscaledTime + TimerTickInterval;
            // The saved settings (music, sound) reach their listeners before anything plays.
            Notifications.Instance.Dispatch(Notifications.PlayerDataUpdated, player.Data);
            Notifications.Instance.Dispatch("BackendInitialized");
        }

        /// <summary>
        /// The resources other than the player, by ResourceHelper's cache-age rule; one that loads
        /// only with a good token comes from the device while there is none.
        /// </summary>
        private IEnumerator LoadResourcesCo(ResourceHelper.LoadType loadType)
        {
            foreach (var resource in versionData.Resources)
            {
                if (resource.OnlyLoadIfGoodToken && !HasGoodToken())
                {
                    objects[resource.Name] = ResourceHelper.LoadLocalResource(resource);
                    continue;
                }
                yield return ResourceHelper.LoadResourceCo(resource, loadType, (data, loadedFromCache) => objects[resource.Name] = data);
            }
        }

        private static bool HasGoodToken()
        {
            var token = IdentityBackend.Instance.UserToken;
            return token != null && token.IsValid();
        }

        private void OnDestroy()
        {
            if (!IsInitialized) return;
            Notifications.Instance.GameEventHandler = null;
            Notifications.Instance.Unregister(Notifications.ForceSync, OnForceSync);
            Notifications.Instance.Unregister(IdentityBackend.NotificationIds.IdentityCreated, OnLoginStatusChanged);
            Notifications.Instance.Unregister(IdentityBackend.NotificationIds.IdentityLoaded, OnLoginStatusChanged);
            Notifications.Instance.Unregister(IdentityBackend.NotificationIds.LoggedOut, OnLoginStatusChanged);
        }

        /// <summary>
        /// Game timers tick once a second; the player events they return are run like those of a
        /// game event.
        /// </summary>
        private void Update()
        {
            if (!IsInitialized || Time.unscaledTime < nextTimerTick) return;
            nextTimerTick = Time.unscaledTime + TimerTickInterval;
            foreach (var timer in timers)
            {
                Apply(timer.Tick(new EventData(this), BaseEventTime()).ToList());
            }
        }

        public object GetObject(string objectId)
        {
            return GetObjectData(objectId);
        }

        public object GetObjectData(string key)
        {
            object result;
            return objects.TryGetValue(key, out result) ? result : null;
        }

        public T GetPlayerData<T>(string key, T defaultValue)
        {
            return player.GetData(key, defaultValue);
        }

        public object GetPlayerData(string key)
        {
            return player.GetData(key);
        }

        /// <summary>
        /// Logging out keeps the player's data on the device; the identity falls back to a new
        /// device token.
        /// </summary>
        public void Logout(Action<bool> callback)
        {
            IdentityBackend.Instance.Logout();
            callback(true);
        }

        /// <summary>
        /// Runs the game event, then each player event it returns, in order; a game event that throws
        /// changes nothing, while a player event that throws leaves the ones before it applied, unsaved,
        /// and goes on to the caller. The player is saved and PlayerDataUpdated dispatched after a change.
        /// </summary>
        private void ExecuteGameEvent(IGameEvent evt)
        {
            List<IPlayerEvent> playerEvents;
            try
            {
                playerEvents = (evt.Execute(new EventData(this)) ?? new IPlayerEvent[0]).ToList();
            }
            catch (Exception e)
            {
                Debug.LogError("Game event " + evt.GetType().Name + " failed: " + e.Message);
                return;
            }
            Apply(playerEvents);
        }

        private void Apply(List<IPlayerEvent> playerEvents)
        {
            if (playerEvents.Count == 0) return;
            var data = new EventData(this);
            foreach (var playerEvent in playerEvents)
            {
                playerEvent.Execute(data);
            }
            SavePlayer();
            Notifications.Instance.Dispatch(Notifications.PlayerDataUpdated, player.Data);
        }

        private void SavePlayer()
        {
            ResourceHelper.SaveResourceToCache(versionData.Player, player.GetAllData());
        }

        private void OnForceSync(object payload)
        {
            StartCoroutine(ForceSyncCo());
        }

        /// <summary>
        /// Fetches the resources from the server again whatever their cache age; the player's own
        /// progress stays as saved on the device.
        /// </summary>
        private IEnumerator ForceSyncCo()
        {
            responseLog.Append(ResponseLog.SyncAction.SYNC_CALLED, true, "ForceSync");
            SavePlayer();
            yield return LoadResourcesCo(ResourceHelper.LoadType.DisregardCacheAge);
            responseLog.Append(ResponseLog.SyncAction.SYNC_END, true, "resources reloaded");
            Notifications.Instance.Dispatch(Notifications.PlayerDataUpdated, player.Data);
        }

        private void OnLoginStatusChanged(object payload)
        {
            Notifications.Instance.Dispatch(Notifications.LoginStatusChanged, IdentityBackend.Instance.HasPVUser);
            Notifications.Instance.Dispatch(Notifications.PlayerDataUpdated, player.Data);
        }

        private static long BaseEventTime()
        {
            return JalveRa.Events.BaseEvent.GetTime;
        }

        /// <summary>
        /// The player and resource data as the logic events see them.
        /// </summary>
        private class EventData : IPlayerEventData
        {
            private readonly PVBackend backend;

            public EventData(PVBackend backend)
            {
                this.backend = backend;
            }

            public bool IsServer => false;

            public long Time => BaseEventTime();

            public object GetPlayerData(string dataKey)
            {
                return backend.player.GetData(dataKey);
            }

            public T GetPlayerData<T>(string dataKey, T defaultValue)
            {
                return backend.player.GetData(dataKey, defaultValue);
            }

            public object GetResourceData(string resourceKey, string dataKey)
            {
                var resource = backend.GetObjectData(resourceKey);
                return resource == null ? null : new DataStore(resource).GetData(dataKey);
            }

            public T GetResourceData<T>(string resourceKey, string dataKey, T defaultValue)
            {
                var resource = backend.GetObjectData(resourceKey);
                return resource == null ? defaultValue : new DataStore(resource).GetData(dataKey, defaultValue);
            }

            public void SetPlayerData(string dataKey, object value)
            {
                backend.player.SetData(dataKey, value);
            }
        }
    }
}
