// Stand-in for the values a Unity scene stores for its objects (an engine asset, not written): where a job needs them, a
// root object's values ship as a data file Scenes/<scene>/<root object>.json under Resources (Game/Resources), and a
// prefab's as a data file of the prefab's Resources path:
//   { "<Component>": { fields }, "m_LocalPosition": { "x": 0, "y": 0, "z": -10 }, "m_Children": [ { "m_Name": "Map",
//     "m_LocalPosition": { "x": 0, "y": 0, "z": 0 }, "m_IsActive": false (a child that starts inactive),
//     "<Component>": { fields }, "m_Children": [ ... ] } ] }
// A key names a component of the object (added where the table didn't give it); its fields are read as JsonUtility reads
// them (an asset as its Resources path), and a string where a component or GameObject is expected names an object of the
// scene by its path from the root ("ParallaxController/Map/CakeGame"). The values go in before the blank placeholders, so
// what they set gets none. A child with "m_IsActive": false starts inactive; "m_Layer" puts an object on a layer
// (2: Ignore Raycast).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine.SceneManagement
{
    internal static class SceneValues
    {
        static List<GameObject> s_Roots;

        /// <summary>Builds the children the data files give the roots, sets their values, then fills what is left blank.</summary>
        internal static void Fill(List<GameObject> roots, Func<GameObject, string> dataFile, int depth)
        {
            var filled = new List<(GameObject, JObject)>();
            foreach (var root in roots)
            {
                var file = dataFile(root);
                if (file != null && file.EndsWith(".json")) Build(root, JObject.Parse(File.ReadAllText(file)), filled, depth);
            }
            var outer = s_Roots;
            s_Roots = roots;
            try
            {
                foreach (var (go, data) in filled)
                    foreach (var p in ComponentKeys(data))
                        JsonUtility.FromJsonOverwrite(p.Value.ToString(), go.GetComponent(EngineSerialization.FindType(p.Name)));
            }
            finally { s_Roots = outer; }
            foreach (var go in roots.SelectMany(r => r.SelfAndDescendants()).ToList())
                EngineSerialization.FillComponents(go.m_Components, go, depth);
        }

        static IEnumerable<JProperty> ComponentKeys(JObject data) => data.Properties().Where(p => !p.Name.StartsWith("m_"));

        static void Build(GameObject go, JObject data, List<(GameObject, JObject)> filled, int depth)
        {
            if (data["m_LocalPosition"] != null) go.transform.localPosition = JsonUtility.FromJson<Vector3>(data["m_LocalPosition"].ToString());
            if (data["m_Layer"] != null) go.layer = data["m_Layer"].Value<int>();
            var types = ComponentKeys(data).Select(p => EngineSerialization.FindType(p.Name)
                ?? throw new ArgumentException($"Scene data: no component named {p.Name}")).Where(t => go.GetComponent(t) == null);
            EngineSerialization.BuildComponents(go, types, depth, false);
            filled.Add((go, data));
            foreach (JObject childData in data["m_Children"] ?? new JArray())
            {
                var child = new GameObject((string)childData["m_Name"] ?? "GameObject", go.m_Scene);
                child.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(child.transform);
                Build(child, childData, filled, depth);
                if (childData["m_IsActive"]?.Value<bool>() == false) child.SetActive(false);
            }
        }

        /// <summary>While a scene's (or prefab's) data is read: the object at that path of it, or the component of that type on it.</summary>
        internal static Object Find(string path, Type type)
        {
            if (s_Roots == null || !(type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) return null;
            var names = path.Split('/');
            var t = s_Roots.FirstOrDefault(r => r.name == names[0])?.transform;
            foreach (var name in names.Skip(1)) t = t?.m_Children.FirstOrDefault(c => c.gameObject.name == name);
            if (t == null) return null;
            return typeof(Component).IsAssignableFrom(type) ? t.gameObject.GetComponent(type) : t.gameObject;
        }
    }
}
