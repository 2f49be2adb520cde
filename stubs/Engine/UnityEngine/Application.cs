// Stand-in for the Unity engine (UnityEngine, CoreModule): Application, SystemInfo and Screen, read from EngineSettings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Danish = 6, English = 10, German = 15, Swedish = 35, Norwegian = 27, Unknown = 42 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum BatteryStatus { Unknown = 0, Charging = 1, Discharging = 2, NotCharging = 3, Full = 4 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string c, string s, LogType t) { logMessageReceived?.Invoke(c, s, t); }

        public static RuntimePlatform platform => EngineSettings.Platform;
        public static bool isEditor => platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.LinuxEditor;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static bool genuine => true;
        public static bool genuineCheckAvailable => true;
        public static string version => EngineSettings.Version;
        public static string productName => "Game";
        public static string companyName => "Game";
        public static string identifier => "com.example.game";
        public static string unityVersion => "2019.4.0f1";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage => EngineSettings.Language;
        public static NetworkReachability internetReachability
            => string.IsNullOrEmpty(EngineSettings.ServerUrl) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath { get { Directory.CreateDirectory(EngineSettings.PersistentDataPath); return EngineSettings.PersistentDataPath; } }
        public static string temporaryCachePath { get { var p = Path.Combine(EngineSettings.PersistentDataPath, "..", "cache"); Directory.CreateDirectory(p); return Path.GetFullPath(p); } }
        public static string dataPath => EngineSettings.ResourcesPath;
        public static string streamingAssetsPath => Path.Combine(EngineSettings.ResourcesPath, "StreamingAssets");

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
        public static void Quit() { EngineLoop.QuitRequested = true; }
        public static void Quit(int exitCode) { Quit(); }
    }

    public static class SystemInfo
    {
        /// <summary>Stable for one persistent folder, as a device's id is stable for one install.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var md5 = MD5.Create())
                {
                    var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFullPath(EngineSettings.PersistentDataPath)));
                    return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
            }
        }
        public static string deviceModel => "Stand-in device";
        public static string deviceName => "stand-in";
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string processorType => "x86_64";
        public static int processorFrequency => 2000;
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static string graphicsDeviceName => "none";
        public static string graphicsDeviceVendor => "none";
        public static int graphicsDeviceID => 0;
        public static string graphicsDeviceVersion => "none";
        public static bool supportsLocationService => false;
        public static float batteryLevel => 1f;
        public static BatteryStatus batteryStatus => BatteryStatus.Full;
    }

    public static class Screen
    {
        public static int width => EngineSettings.ScreenWidth;
        public static int height => EngineSettings.ScreenHeight;
        public static float dpi => 326f;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    /// <summary>The stand-in's settings (not a Unity API): where its data lives, which server stands in for the web, the
    /// scene and prefab tables that the host gives. Each reads an environment variable first.</summary>
    public static class EngineSettings
    {
        static string Env(string name, string fallback) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? fallback : v; }

        /// <summary>GAME_PERSISTENT_PATH: Application.persistentDataPath.</summary>
        public static string PersistentDataPath { get; set; } = Env("GAME_PERSISTENT_PATH",
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "game-standin"));
        /// <summary>GAME_RESOURCES_PATH: the folder that Resources.Load reads (Game/Resources, copied beside the program).</summary>
        public static string ResourcesPath { get; set; } = Env("GAME_RESOURCES_PATH", Path.Combine(AppContext.BaseDirectory, "Resources"));
        /// <summary>GAME_SERVER_URL: the server stand-in that answers for every web host the code names
        /// (https://host/path is sent as {GAME_SERVER_URL}/host/path). Unset: no request leaves the program.</summary>
        public static string ServerUrl { get; set; } = Env("GAME_SERVER_URL", null);
        /// <summary>GAME_PLATFORM: Application.platform (default LinuxPlayer).</summary>
        public static RuntimePlatform Platform { get; set; } = Enum.TryParse(Env("GAME_PLATFORM", ""), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;
        /// <summary>GAME_VERSION: Application.version.</summary>
        public static string Version { get; set; } = Env("GAME_VERSION", "1.0.0");
        public static SystemLanguage Language { get; set; } = SystemLanguage.Danish;
        public static int ScreenWidth { get; set; } = 1920;
        public static int ScreenHeight { get; set; } = 1080;
        /// <summary>Scene name → its root objects, each given as the names of its components ("MainApplication", "A B").</summary>
        public static readonly Dictionary<string, List<string>> Scenes = new Dictionary<string, List<string>>();
        /// <summary>Prefab name → the names of the components its root carries, where they differ from the prefab's name.</summary>
        public static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>();
        /// <summary>Base class name → the components that every prefab of that kind carries beside its own (e.g. each
        /// popup prefab's canvas).</summary>
        public static readonly Dictionary<string, string[]> PrefabParts = new Dictionary<string, string[]>();
        /// <summary>Prefab name → the references that the prefab sets between its own objects, each "path.field = path"
        /// (paths from the prefab's root, e.g. "inputField/field.m_TextComponent = inputAnswerLabel").</summary>
        public static readonly Dictionary<string, string[]> PrefabLinks = new Dictionary<string, string[]>();
    }
}
