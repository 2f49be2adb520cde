// Stand-in for the Unity engine (UnityEngine, CoreModule): Resources and TextAsset. Text assets are read from the data
// files under EngineSettings.ResourcesPath (Game/Resources); a ScriptableObject asset comes out as a fresh instance, with
// the fields of a data file of the same path where one ships; a prefab is a blank GameObject carrying the component that
// its name (or the prefab table) names; any other asset is a blank placeholder, filled from a .json data file of its
// path where one ships (an animator controller's graph).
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
            var asset = LoadNew(path, type);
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
        /// gives for that name, or the component of that name, with that component's values from a .json data file of its
        /// path where one ships. A prefab that the data file names is nested: an instance of it under this one, named
        /// after the field (in an array, after the prefab), in place of the field's placeholder.</summary>
        internal static GameObject LoadPrefab(string name, string file = null)
        {
            IEnumerable<Type> types;
            if (EngineSettings.Prefabs.TryGetValue(name, out var names))
                types = names.Select(n => EngineSerialization.FindType(n) ?? throw new ArgumentException($"Prefab table: no component named {n}"));
            else
            {
                var t = EngineSerialization.FindType(name);
                if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) return null;
                types = new[] { t };
            }
            var parts = types.SelectMany(BaseTypes).SelectMany(b => EngineSettings.PrefabParts.TryGetValue(b.Name, out var p) ? p : new string[0])
                .Select(n => EngineSerialization.FindType(n) ?? throw new ArgumentException($"Prefab parts: no component named {n}"));
            var go = new GameObject(name, 0);
            EngineSerialization.BuildComponents(go, parts.Concat(types).Distinct(), EngineSerialization.PlaceholderDepth);
            if (EngineSettings.PrefabLinks.TryGetValue(name, out var links))
                foreach (var link in links) EngineSerialization.Link(go, link);
            if (file != null && file.EndsWith(".json")) FillPrefab(go.GetComponent(types.First()), File.ReadAllText(file));
            return go;
        }

        static void FillPrefab(Component main, string json)
        {
            var fields = EngineSerialization.SerializedFields(main.GetType());
            var before = fields.Select(f => f.GetValue(main)).ToArray();
            JsonUtility.FromJsonOverwrite(json, main);
            for (int i = 0; i < fields.Length; i++)
            {
                var value = fields[i].GetValue(main);
                if (value is Array array)
                    for (int j = 0; j < array.Length; j++) array.SetValue(Nest(array.GetValue(j) as Object, main.transform, null) ?? array.GetValue(j), j);
                else if (Nest(value as Object, main.transform, fields[i].Name) is Object nested)
                {
                    fields[i].SetValue(main, nested);
                    var placeholder = before[i] as GameObject ?? (before[i] as Component)?.gameObject;
                    if (placeholder != null && placeholder.transform.parent == main.transform) Object.DestroyImmediate(placeholder);
                }
            }
        }

        /// <summary>An instance under the root of a prefab that Resources loaded, or null for any other value.</summary>
        static Object Nest(Object value, Transform root, string name)
        {
            var go = value as GameObject ?? (value as Component)?.gameObject;
            if (go == null || !s_Cache.Values.Contains(value)) return null;
            var instance = Object.Instantiate(value, root, false);
            (instance as GameObject ?? ((Component)instance).gameObject).name = name ?? go.name;
            return instance;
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
