// Stand-in for the Unity engine (UnityEngine.SceneManagement, CoreModule): scenes and their loading. Scene contents are
// engine assets and are not written: a scene's root objects come from EngineSettings.Scenes (the host's table: scene name →
// root components), their values from a data file where one ships (SceneValues.cs); a scene not in the table loads
// empty. Loads happen at the start of the next frame, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        internal int Handle => m_Handle;
        SceneManager.SceneData Data => SceneManager.Find(m_Handle);
        public int handle => m_Handle;
        public string name => Data?.Name;
        /// <summary>
        /// The path is built from the name under Assets/Scenes, whereas Unity gives the scene
        /// asset's actual path, which may lie in any folder.
        /// </summary>
        public string path => Data == null ? null : "Assets/Scenes/" + Data.Name + ".unity";
        public bool isLoaded => Data != null && Data.Loaded;
        public int buildIndex => Data == null ? -1 : Data.BuildIndex;
        public bool IsValid() => Data != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var h = m_Handle;
            return GameObject.LiveObjects().Where(g => g.m_Scene == h && g.transform.parent == null).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal class SceneData
        {
            public int Handle, BuildIndex;
            public string Name;
            public bool Loaded;
        }

        internal const int DontDestroyHandle = 1;
        static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static readonly List<Action> s_Pending = new List<Action>();
        static int s_NextHandle = 2, s_Active;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        internal static SceneData Find(int handle) => handle == DontDestroyHandle
            ? new SceneData { Handle = DontDestroyHandle, Name = "DontDestroyOnLoad", Loaded = true, BuildIndex = -1 }
            : s_Scenes.FirstOrDefault(s => s.Handle == handle);

        /// <summary>The scene new objects go to; a blank one is made if nothing is loaded yet (as in a test).</summary>
        internal static int ActiveHandle
        {
            get
            {
                if (Find(s_Active) == null) s_Active = AddScene("Untitled").Handle;
                return s_Active;
            }
        }

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Pending.Clear();
            s_Active = 0;
        }

        static SceneData AddScene(string name)
        {
            var index = EngineSettings.Scenes.Keys.ToList().IndexOf(name);
            var data = new SceneData { Handle = s_NextHandle++, Name = name, Loaded = false, BuildIndex = index };
            s_Scenes.Add(data);
            return data;
        }

        public static int sceneCount => s_Scenes.Count;
        public static int sceneCountInBuildSettings => EngineSettings.Scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(s_Scenes[index].Handle);
        public static Scene GetActiveScene() => new Scene(ActiveHandle);
        public static Scene GetSceneByName(string name) => new Scene(s_Scenes.FirstOrDefault(s => s.Name == name)?.Handle ?? 0);
        public static bool SetActiveScene(Scene scene)
        {
            var data = Find(scene.Handle);
            if (data == null || !data.Loaded || scene.Handle == DontDestroyHandle) return false;
            var old = GetActiveScene();
            s_Active = scene.Handle;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { s_Pending.Add(() => LoadNow(sceneName, mode)); }
        public static void LoadScene(int buildIndex) { LoadScene(EngineSettings.Scenes.Keys.ElementAt(buildIndex)); }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Progress starts at 0.9 with no earlier steps. Unity holds 0.9 while activation
            // waits, but it reaches that value gradually as the scene loads.
            var op = new AsyncOperation { m_Progress = 0.9f };
            void Attempt()
            {
                if (!op.allowSceneActivation) { s_Pending.Add(Attempt); return; }
                LoadNow(sceneName, mode);
                op.Complete();
            }
            s_Pending.Add(Attempt);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        /// <summary>
        /// Unlike Unity, which refuses to unload the last loaded scene, this stub lets the last one
        /// go. The active handle then drops to 0, and the next read of ActiveHandle makes a blank
        /// "Untitled" scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            s_Pending.Add(() => { Unload(Find(scene.Handle)); op.Complete(); });
            return op;
        }

        internal static void ProcessPending()
        {
            var work = s_Pending.ToList();
            s_Pending.Clear();
            foreach (var w in work) w();
        }

        internal static void PrepareFirstScene(string name) { s_Active = AddScene(name).Handle; }
        internal static void LoadFirstScene(string name)
        {
            var data = Find(s_Active);
            Populate(data);
            sceneLoaded?.Invoke(new Scene(data.Handle), LoadSceneMode.Single);
        }

        static void Unload(SceneData data)
        {
            if (data == null || data.Handle == DontDestroyHandle) return;
            foreach (var go in new Scene(data.Handle).GetRootGameObjects())
            {
                try { go.DestroyNow(); } catch (Exception e) { Debug.LogException(e); }
            }
            data.Loaded = false;
            s_Scenes.Remove(data);
            sceneUnloaded?.Invoke(new Scene(data.Handle));
            if (s_Active == data.Handle)
            {
                var next = s_Scenes.FirstOrDefault(s => s.Loaded);
                var old = new Scene(data.Handle);
                s_Active = next?.Handle ?? 0;
                if (next != null) activeSceneChanged?.Invoke(old, new Scene(next.Handle));
            }
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in s_Scenes.ToList()) Unload(s);
            var data = AddScene(name);
            var old = new Scene(s_Active);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = data.Handle;
                Time.s_LevelLoadTime = Time.time;
            }
            Populate(data);
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, new Scene(data.Handle));
            sceneLoaded?.Invoke(new Scene(data.Handle), mode);
        }

        static void Populate(SceneData data)
        {
            var roots = new List<GameObject>();
            if (EngineSettings.Scenes.TryGetValue(data.Name, out var entries))
            {
                foreach (var entry in entries)
                {
                    var names = entry.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    var types = names.Select(EngineSerialization.FindType).ToList();
                    if (types.Contains(null))
                    {
                        Debug.LogError($"Scene table: '{entry}' in {data.Name} names a component that isn't in the build; left out.");
                        continue;
                    }
                    var go = new GameObject(names[0], data.Handle);
                    EngineSerialization.BuildComponents(go, types, EngineSerialization.PlaceholderDepth, false);
                    roots.Add(go);
                }
                SceneValues.Fill(roots, r => Resources.FindFile("Scenes/" + data.Name + "/" + r.name), EngineSerialization.PlaceholderDepth);
            }
            else Debug.Log($"Scene '{data.Name}' is not in the scene table; it loads empty.");
            data.Loaded = true;
            foreach (var go in roots) go.ActivateNew();
        }
    }
}
