/*
 * Creates the game's backend once and exposes its stored objects and player data through getters
 * that cast whatever the backend returns. Start sets the static Instance, builds and initialises
 * the backend, and waits for the "BackendInitialized" notification. The handler for it compares
 * the app version with the minimum version in the game settings and dispatches the result. It also
 * registers a chain of identity and Facebook notifications that ends in a FacebookIdEvent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.SignupWizard_2_0;
using UnityEngine;

public class BackendAdapter : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it stays null until this component has started.
    /// </summary>
    public static BackendAdapter Instance { get; private set; }
    public static Dictionary<string, PVResourceData> Resources { get; private set; }
    /// <summary>
    /// Listens from the backend's start, so terms found changed at sign-in wait until it is activated.
    /// </summary>
    public ConsentChecker ConsentChecker { get; private set; }

    private GameVersionData versionData;
    /// <summary>
    /// Non-null once CreateBackend has run, which makes a second call return without building
    /// another backend.
    /// </summary>
    private PVBackend _backend;

    public static class NotificationIds
    {
        /// <summary>
        /// CheckGameVersion dispatches this with a bool payload that is true when the running
        /// version is below the required one.
        /// </summary>
        public const string DoesGameNeedUpdate = "doesGameNeedUpdate";
    }

    public static class ResourceIds
    {
        public const string Player = "player";
        public const string GameSettings = "gameSettings";
        public const string PlatformLinks = "links";
        public const string Prices = "prices";
    }

    void Start()
    {
        Instance = this;
        // DontDestroyOnLoad works only on root objects, so an adapter that has a parent is left to
        // live and die with its scene.
        if (transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }

        CreateBackend();

        // The version check reads game settings from the backend, so it runs on the backend's
        // initialised notification rather than here.
        Notifications.Instance.Register("BackendInitialized", CheckGameVersion);
    }

    private void CreateBackend()
    {
        if (_backend != null)
        {
            return;
        }

        // Must run before the lines below that read PVSettings.Instance.
        PVSettings.CreateInstance(7, 
            4,
            "https://backend.example",
            new int[] { 8, 4 });

        ConsentChecker = new ConsentChecker();
        var backend = new GameObject("PVBackend").AddComponent<PVBackend>();
        _backend = backend;
        var resourceFactory = new ResourceVersionFactory();
        
        // Only the player resource is built with true; each other resource version from the
        // factory gets false, and all use the same base URL.
        this.versionData = new GameVersionData("bilkabillie", "1.0.0", 
            new PVResourceData(resourceFactory.GetPlayerResourceVersion(), PVSettings.Instance.GameBackendBaseURL, true), 
            resourceFactory.GetResourceVersions().Select(rv => new PVResourceData(rv, PVSettings.Instance.GameBackendBaseURL, false)),
            new[]{typeof(Player).Assembly}
        );

        backend.Initialize(versionData, resourceFactory.GetGameTimers());
    }

    public void LogOut(System.Action<bool> CallBack)
    {
        _backend.Logout(CallBack);
    }
    
    /// <summary>
    /// A direct cast: data of another type throws InvalidCastException.
    /// </summary>
    public T GetObjectData<T>(string key)
    {
        return (T) _backend.GetObjectData(key);
    }
    
    public T GetPlayerData<T>(string key)
    {
        // Passes default(T) to the backend as the fallback value.
        return _backend.GetPlayerData<T>(key, default(T));
    }
    
    public object GetPlayerData(string key)
    {
        return _backend.GetPlayerData(key);
    }

    public Player GetPlayer()
    {
        return (Player)_backend.GetObjectData("player");
    }

    public GameSettings GetGameSettings()
    {
        return (GameSettings)_backend.GetObjectData("gameSettings");
    }

    internal PlatformLinks GetPlatformLinks()
    {
        return (PlatformLinks) _backend.GetObjectData("links");
    }


    private void CheckGameVersion(object payload)
    {
        Notifications.Instance.Register("IdentityCreated", SendStartGameEvent);

        bool needsUpdate = false;
        // Used without a null check, so game settings must be loaded by the time the backend
        // reports it is initialised.
        var gameSettings = GetObjectData<GameSettings>("gameSettings");

        if (!string.IsNullOrEmpty(gameSettings.minRequiredVersion))
        {
            // System.Version compares dotted numbers: app "1.1.5" against minimum "1.2" gives 1.1
            // < 1.2, so needsUpdate is true; a non-numeric string throws here.
            var minVersion = new System.Version(gameSettings.minRequiredVersion);
            var currentVersion =  new System.Version(Application.version);
            needsUpdate = currentVersion < minVersion;

            if (needsUpdate)
            {
                Notifications.Instance.DispatchGameEvent(new JalveRa.Events.GameNeedsUpdateEvent()
                {
                    CurrentVersion = currentVersion.ToString(),
                    RequiredVersion = minVersion.ToString()
                });
            }
        }

        if (IdentityBackend.Instance.LoggedInWithFB)
        {
            FBHelper.GetSelf();
        }

        // Dispatched in every case, carrying false when no minimum is set or the app is new
        // enough.
        Notifications.Instance.Dispatch(BackendAdapter.NotificationIds.DoesGameNeedUpdate, needsUpdate);
    }

    private void SendStartGameEvent(object payload)
    {
        if (IdentityBackend.Instance.LoggedInWithFB)
        {
            // SendFacebookIdEvent unregisters itself after handling one notification.
            Notifications.Instance.Register("GotFacebookData", SendFacebookIdEvent);
            FBHelper.GetSelf();
        }
    }

    private void SendFacebookIdEvent(object payload)
    {
        // The notification payload is taken as the Facebook id through ToString.
        Notifications.Instance.DispatchGameEvent(new FacebookIdEvent{facebookId = payload.ToString()});
        Notifications.Instance.Unregister("GotFacebookData", SendFacebookIdEvent);
    }
}
