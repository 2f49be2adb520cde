// Stand-in for the Unity engine (UnityEngine, CoreModule): GameObject — components, active state with the lifecycle
// calls it implies, hierarchy lookups, Find, and the scene each object lives in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal int m_Scene;          // scene handle; 0 = an asset (a prefab), which never runs
        bool m_ActiveSelf = true;
        Transform m_Transform;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, SceneManagement.SceneManager.ActiveHandle) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, int scene)
        {
            this.name = name;
            m_Scene = scene;
            // Every new object gets a RectTransform here. Unity gives a plain Transform and keeps
            // RectTransform for UI objects, so code that checks for a RectTransform finds one on
            // every object in this stub.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            s_All.Add(this);
        }

        internal static IEnumerable<GameObject> LiveObjects() => s_All.Where(g => !g.m_Destroyed && g.m_Scene > 0).ToList();
        internal static IEnumerable<GameObject> AllObjects() => s_All.ToList();
        internal static void ForgetAll() { s_All.Clear(); }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public SceneManagement.Scene scene => new SceneManagement.Scene(m_Scene);
        internal bool IsAsset => m_Scene == 0;

        // ---- active state ----
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && !IsAsset && m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            var was = activeInHierarchy;
            m_ActiveSelf = value;
            HierarchyActiveChanged(was);
        }

        internal void HierarchyActiveChanged(bool was)
        {
            var now = activeInHierarchy;
            if (was == now) return;
            foreach (var go in SelfAndDescendants())
            {
                if (go != this && !go.m_ActiveSelf) continue;
                if (go != this && !go.transform.parent.gameObject.activeInHierarchy && now) continue;
                foreach (var b in go.m_Components.OfType<Behaviour>().ToList())
                {
                    if (now) b.OnBecameActive();
                    else b.OnBecameInactive();
                }
            }
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in transform.m_Children.ToList())
                foreach (var go in child.gameObject.SelfAndDescendants())
                    yield return go;
        }

        /// <summary>Runs Awake/OnEnable for an object (and its children) that has just come into a scene.</summary>
        internal void ActivateNew()
        {
            if (!activeInHierarchy) return;
            foreach (var go in SelfAndDescendants().ToList())
                if (go.activeInHierarchy)
                    foreach (var b in go.m_Components.OfType<Behaviour>().ToList()) b.OnBecameActive();
        }

        internal void PlaceInScene(int scene)
        {
            foreach (var go in SelfAndDescendants()) go.m_Scene = scene;
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(ConcreteType(t));
            var c = AddComponentQuiet(type);
            if (activeInHierarchy && c is Behaviour b) b.OnBecameActive();
            return c;
        }

        /// <summary>Adds a component without running its lifecycle (scene and prefab building run it afterwards).</summary>
        internal Component AddComponentQuiet(Type type)
        {
            if (type.IsAbstract || type.IsInterface) throw new ArgumentException($"Cannot add abstract component {type.Name}");
            var c = (Component)EngineSerialization.CreateInstance(type);
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        static Type ConcreteType(Type t) => t.IsAbstract ? EngineSerialization.DefaultConcrete(t) ?? t : t;

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => m_Components.FirstOrDefault(c => !c.m_Destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
            => ChildComponents(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => ChildComponents(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>()); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => ChildComponents(type, includeInactive).ToArray();

        IEnumerable<Component> ChildComponents(Type type, bool includeInactive)
        {
            foreach (var go in SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy && !(IsAsset && go.m_ActiveSelf)) continue;
                foreach (var c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)ParentComponents(typeof(T), includeInactive).FirstOrDefault();
        public Component GetComponentInParent(Type type) => ParentComponents(type, false).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => ParentComponents(typeof(T), includeInactive).Cast<T>().ToArray();

        IEnumerable<Component> ParentComponents(Type type, bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy && !IsAsset) continue;
                foreach (var c in t.gameObject.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>
        /// Any string is compared as it stands, here, in the tag setter and in the tag searches.
        /// Unity reports an error for a tag that is not defined in the project, while this stub
        /// just finds no match.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        /// <summary>
        /// The options argument is ignored. Unity reports an error when RequireReceiver is given
        /// and no component has the method; this stub stays silent.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in m_Components.OfType<MonoBehaviour>().ToList())
                c.InvokeByName(methodName, value);
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var go in SelfAndDescendants().ToList()) if (go.activeInHierarchy) go.SendMessage(methodName, value, options);
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in LiveObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    var t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        /// <summary>
        /// Only an empty object named after the shape is made. Unity also adds a mesh, a renderer
        /// and a collider that fit the shape.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());

        // ---- destruction and cloning ----
        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            var wasActive = activeInHierarchy;
            foreach (var child in transform.m_Children.ToList()) child.gameObject.DestroyNow();
            foreach (var c in m_Components.ToList())
                if (c is Behaviour b) b.OnDestroyed(wasActive);
            foreach (var c in m_Components) c.m_Destroyed = true;
            if (transform.parent != null) transform.parent.m_Children.Remove(transform);
            base.DestroyNow();
            s_All.Remove(this);
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Behaviour b) b.OnDestroyed(activeInHierarchy);
            c.m_Destroyed = true;
            m_Components.Remove(c);
        }

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, -1) { tag = tag, layer = layer };
            copy.m_ActiveSelf = m_ActiveSelf;
            map[this] = copy;
            map[transform] = copy.transform;
            transform.CopyLocalTo(copy.transform);
            foreach (var c in m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var cc = EngineSerialization.CreateInstance(c.GetType()) as Component;
                cc.m_GameObject = copy;
                copy.m_Components.Add(cc);
                map[c] = cc;
                if (c is Behaviour b) ((Behaviour)cc).SetEnabledQuiet(b.enabled);
            }
            foreach (var child in transform.m_Children)
            {
                var cg = child.gameObject.CloneHierarchy(map);
                cg.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(cg.transform);
            }
            return copy;
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
}
