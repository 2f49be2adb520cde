// Stand-in for the Unity engine's serialization (not a Unity API): which fields Unity serializes, copying them for
// Instantiate, and the blank placeholders that stand in for the references a scene or prefab would have assigned.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class EngineSerialization
    {
        /// <summary>How deep a placeholder's own references are filled with further placeholders.</summary>
        internal const int PlaceholderDepth = 2;

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static Dictionary<string, Type[]> s_TypesByName;

        internal static object CreateInstance(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                try { return Activator.CreateInstance(type, true); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // ---- which fields are serialized ----
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var cached)) return cached;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t.Assembly == typeof(Object).Assembly && !IsEngineBase(t); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f)) list.Add(f);
                return s_Fields[type] = list.ToArray();
            }
        }

        static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType, true);
        }

        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1) return IsSerializableType(t.GetElementType(), false);
            if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsGenericType && !typeof(Events.UnityEventBase).IsAssignableFrom(t)) return t.IsSerializable && !t.IsAbstract && t.Assembly == typeof(Object).Assembly;
            return t.IsSerializable && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
                   && (t.Assembly == typeof(Object).Assembly || t.IsValueType && t.Namespace == "System" && t.IsPrimitive);
        }

        static bool IsPlainSerializable(Type t) => !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                                                   && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t, false);

        // ---- copying (Instantiate) ----
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (!t.IsSerializable) return v;
            var clone = CreateInstance(t);
            foreach (var f in SerializedFields(t)) f.SetValue(clone, CopyValue(f.GetValue(v), map, depth + 1));
            return clone;
        }

        // ---- placeholders (scene and prefab objects) ----
        /// <summary>Gives each unassigned serialized reference of a component made from a scene or prefab a blank
        /// placeholder: a child GameObject named after the field with that component (an asset-like object for prefab
        /// fields), a blank asset, an empty array or list, an empty string, a fresh serializable object.</summary>
        internal static void FillPlaceholders(object target, GameObject owner, int depth)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                var value = f.GetValue(target);
                var ft = f.FieldType;
                if (value == null)
                {
                    value = MakePlaceholder(ft, f.Name, owner, depth);
                    if (value != null) f.SetValue(target, value);
                }
                else if (IsPlainSerializable(ft) && depth >= 0)
                {
                    FillPlaceholders(value, owner, depth - 1);
                    if (ft.IsValueType) f.SetValue(target, value);
                }
            }
        }

        static object MakePlaceholder(Type ft, string fieldName, GameObject owner, int depth)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if (depth < 0) return null;
                var concrete = ft.IsAbstract ? DefaultConcrete(ft) : ft;
                if (concrete == null) return null;
                if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(concrete))
                {
                    bool asset = owner == null || fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
                    // A reference to a component that the object itself carries points at that one, as it would in a scene.
                    var own = asset || ft == typeof(GameObject) || typeof(Transform).IsAssignableFrom(ft) ? null : owner.GetComponent(ft);
                    if (own != null) return own;
                    var go = new GameObject(fieldName, asset ? 0 : owner.m_Scene);
                    if (!asset) { go.transform.m_Parent = owner.transform; owner.transform.m_Children.Add(go.transform); }
                    if (ft == typeof(GameObject)) return go;
                    if (typeof(Transform).IsAssignableFrom(concrete)) return go.transform;
                    var c = BuildComponents(go, new[] { concrete }, depth - 1);
                    return c;
                }
                if (typeof(ScriptableObject).IsAssignableFrom(concrete))
                {
                    var so = ScriptableObject.CreateInstance(concrete);
                    so.name = fieldName;
                    FillPlaceholders(so, null, depth - 1);
                    return so;
                }
                var blank = (Object)CreateInstance(concrete);
                blank.name = fieldName;
                return blank;
            }
            if (IsPlainSerializable(ft) && !ft.IsValueType && depth >= 0)
            {
                var obj = CreateInstance(ft);
                FillPlaceholders(obj, owner, depth - 1);
                return obj;
            }
            return null;
        }

        /// <summary>Adds the components (and the ones they require) quietly, fills their placeholders, and returns the first.</summary>
        internal static Component BuildComponents(GameObject go, IEnumerable<Type> types, int depth)
        {
            Component first = null;
            var added = new List<Component>();
            foreach (var t in types)
            {
                foreach (RequireComponent req in t.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                        if (rt != null && go.GetComponent(rt) == null)
                        {
                            var ct = rt.IsAbstract ? DefaultConcrete(rt) : rt;
                            if (ct != null && !typeof(Transform).IsAssignableFrom(ct)) added.Add(go.AddComponentQuiet(ct));
                        }
                var c = typeof(Transform).IsAssignableFrom(t) ? go.transform : go.GetComponent(t) ?? go.AddComponentQuiet(t);
                added.Add(c);
                if (first == null) first = c;
            }
            foreach (var c in added) if (!(c is Transform)) { FillPlaceholders(c, go, depth); AfterDeserialize(c); }
            return first;
        }

        /// <summary>Sets a reference that a prefab makes between its own objects: "path.field = path".</summary>
        internal static void Link(GameObject root, string link)
        {
            var sides = link.Split('=');
            var left = sides[0].Trim();
            var dot = left.LastIndexOf('.');
            var from = LinkEnd(root, left.Substring(0, dot));
            var to = LinkEnd(root, sides[1].Trim());
            foreach (var c in from.GetComponents<Component>())
            {
                var f = SerializedFields(c.GetType()).FirstOrDefault(x => x.Name == left.Substring(dot + 1));
                if (f == null) continue;
                f.SetValue(c, f.FieldType == typeof(GameObject) ? (object)to : to.GetComponent(f.FieldType));
                return;
            }
            throw new ArgumentException("Prefab link: no field " + left);
        }

        static GameObject LinkEnd(GameObject root, string path) =>
            path == "" ? root : root.transform.Find(path)?.gameObject ?? throw new ArgumentException("Prefab link: no object " + path);

        internal static void AfterDeserialize(object o) { (o as ISerializationCallbackReceiver)?.OnAfterDeserialize(); }

        // ---- types by name ----
        internal static Type FindType(string name)
        {
            if (s_TypesByName == null)
                s_TypesByName = typeof(Object).Assembly.GetTypes().Where(t => typeof(Object).IsAssignableFrom(t) && !t.IsGenericTypeDefinition)
                    .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.ToArray());
            if (s_TypesByName.TryGetValue(name, out var types))
                return types.FirstOrDefault(t => !t.IsAbstract) ?? types[0];
            return typeof(Object).Assembly.GetType(name);
        }

        static readonly Dictionary<string, string> s_Concrete = new Dictionary<string, string>
        {
            { "Graphic", "Image" }, { "MaskableGraphic", "Image" }, { "Selectable", "Button" }, { "Collider2D", "BoxCollider2D" },
            { "Collider", "BoxCollider" }, { "Renderer", "SpriteRenderer" }, { "TMP_Text", "TextMeshProUGUI" }, { "Texture", "Texture2D" },
            { "UIBehaviour", null }, { "Component", null }, { "Behaviour", null }, { "MonoBehaviour", null }, { "Object", null },
        };

        internal static Type DefaultConcrete(Type t)
        {
            if (!t.IsAbstract && !t.IsInterface) return t;
            if (s_Concrete.TryGetValue(t.Name, out var name)) return name == null ? null : FindType(name);
            return null;
        }
    }
}
