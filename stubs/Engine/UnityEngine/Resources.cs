// Stand-in for the Unity engine (UnityEngine, CoreModule): Resources and TextAsset. Text assets are read from the data
// files under EngineSettings.ResourcesPath (Game/Resources); a ScriptableObject asset comes out as a fresh instance, with
// the fields of a data file of the same path where one ships (of the script its m_Script names, where it names one); a
// prefab is a blank GameObject carrying the component that its name (or the prefab table) names; any other asset is a
// blank placeholder, filled from a .json data file of its path where one ships (an animator controller's graph).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
        public byte[] bytes => m_Bytes;
        public long dataSize => m_Bytes.Length;
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        internal static void Reset() { s_Cache.Clear(); }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (s_Cache.TryGetValue((path, type), out var cached) && cached) return cached;
            // One asset, whichever of its types it is asked for by (a ScriptableObject by its base class, say).
            var loaded = s_Cache.FirstOrDefault(p => p.Key.Item1 == path && p.Value && type.IsInstanceOfType(p.Value) && p.Value is ScriptableObject).Value;
            var asset = loaded ?? LoadNew(path, type);
            if (asset != null) s_Cache[(path, type)] = asset;
            return asset;
        }

        static Object LoadNew(string path, Type type)
        {
            var name = path.Split('/').Last();
            var file = FindFile(path);
            if (type == typeof(TextAsset) || type == typeof(Object) && file != null)
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var soType = type.IsAbstract ? EngineSerialization.FindType(name) : type;
                // A data file may name its asset's script (m_Script), as a Unity asset does: an asset of a subclass.
                var script = file != null && file.EndsWith(".json") ? Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file))["m_Script"]?.ToString() : null;
                if (script != null) soType = EngineSerialization.FindType(script);
                if (soType == null || soType.IsAbstract || !type.IsAssignableFrom(soType)) return null;
                var so = ScriptableObject.CreateQuiet(soType);
                so.name = name;
                if (file != null) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                EngineSerialization.FillPlaceholders(so, null, EngineSerialization.PlaceholderDepth);
                EngineSerialization.AfterDeserialize(so);
                so.Awaken();
                return so;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                var prefab = LoadPrefab(name, file);
                if (prefab == null) return null;
                return type == typeof(GameObject) || type == typeof(Object) ? prefab : (Object)prefab.GetComponent(type);
            }
            if (type.IsAbstract) return null;
            var blank = (Object)EngineSerialization.CreateInstance(type);
            blank.name = name;
            if (file != null && file.EndsWith(".json")) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), blank);
            return blank;
        }

        /// <summary>A prefab asset by name: a GameObject (outside every scene) carrying the components the prefab table
        /// gives for that name, or the component of that name (or else those its data file names); with the values of its
        /// data file (SceneValues).</summary>
        internal static GameObject LoadPrefab(string name, string dataFile = null)
        {
            IEnumerable<Type> types;
            if (EngineSettings.Prefabs.TryGetValue(name, out var names))
                types = names.Select(n => EngineSerialization.FindType(n) ?? throw new ArgumentException($"Prefab table: no component named {n}"));
            else
            {
                var t = EngineSerialization.FindType(name);
                if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) types = new[] { t };
                else if (dataFile != null && dataFile.EndsWith(".json")) types = new Type[0]; // its data file names its components
                else return null;
            }
            var parts = types.SelectMany(BaseTypes).SelectMany(b => EngineSettings.PrefabParts.TryGetValue(b.Name, out var p) ? p : new string[0])
                .Select(n => EngineSerialization.FindType(n) ?? throw new ArgumentException($"Prefab parts: no component named {n}"));
            var go = new GameObject(name, 0);
            EngineSerialization.BuildComponents(go, parts.Concat(types).Distinct(), EngineSerialization.PlaceholderDepth, false);
            SceneManagement.SceneValues.Fill(new List<GameObject> { go }, g => dataFile, EngineSerialization.PlaceholderDepth);
            if (EngineSettings.PrefabLinks.TryGetValue(name, out var links))
                foreach (var link in links) EngineSerialization.Link(go, link);
            return go;
        }

        static IEnumerable<Type> BaseTypes(Type t) { for (; t != null; t = t.BaseType) yield return t; }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).OfType<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(EngineSettings.ResourcesPath, path ?? "");
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.Combine(path ?? "", Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), type))
                .Where(o => o != null).ToArray();
        }

        public static void UnloadAsset(Object asset)
        {
            foreach (var key in s_Cache.Where(p => ReferenceEquals(p.Value, asset)).Select(p => p.Key).ToList()) s_Cache.Remove(key);
        }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);

        internal static string FindFile(string path)
        {
            var full = Path.Combine(EngineSettings.ResourcesPath, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }
    }
}
