// Stand-in for Unity UI's event system (UnityEngine.EventSystems, com.unity.ugui): UIBehaviour, EventSystem with
// RaycastAll over the UI under a point (the topmost open popup's canvas taking what lies under it), the pointer events
// it sends to the handler interfaces, and the event data.
// The pointers come from the stand-in's EngineInput (UnityEngine.Input folder), one per finger, each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnBeforeTransformParentChanged() { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        internal Vector2 m_PressPosition;
        internal GameObject m_PointerPress, m_PointerDrag;
        internal bool m_Dragging, m_EligibleForClick;
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>Sends an event to the handlers on an object (the stand-in's counterpart of ExecuteEvents).</summary>
    internal static class ExecuteEvents
    {
        internal static void Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            if (target == null) return;
            foreach (var h in target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList())
            {
                try { call(h); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>The object itself or the nearest parent that carries an active handler of that kind.</summary>
        internal static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        internal static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> call) where T : IEventSystemHandler
        {
            var handler = GetEventHandler<T>(root);
            Execute(handler, call);
            return handler;
        }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        static EventSystem() { EngineLoop.OnReset += () => s_Systems.Clear(); }

        GameObject m_Selected;
        readonly Dictionary<int, PointerEventData> m_Pointers = new Dictionary<int, PointerEventData>();

        /// <summary>Screen distance a pointer must move before a drag begins.</summary>
        const int DragThreshold = 10;

        public static EventSystem current => s_Systems.Count > 0 ? s_Systems[0] : null;

        protected override void OnEnable() { base.OnEnable(); s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

        internal GameObject currentSelectedGameObject => m_Selected;

        internal void SetSelectedGameObject(GameObject selected)
        {
            if (selected == m_Selected) return;
            var data = new BaseEventData(this);
            ExecuteEvents.Execute<IDeselectHandler>(m_Selected, h => h.OnDeselect(data));
            m_Selected = selected;
            ExecuteEvents.Execute<ISelectHandler>(m_Selected, h => h.OnSelect(data));
        }

        /// <summary>The UI under the pointer's position, topmost first: objects that a gesture of EngineInput names at
        /// that point, then the raycast targets whose screen rectangle holds it, then the topmost open popup.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var go in UIRaycast.Hits(eventData.position)) raycastResults.Add(new RaycastResult { gameObject = go });
        }

        // ---- pointer processing (what Unity's input module does), driven by EngineInput each frame ----
        internal void ProcessPointer(int id, TouchPhase phase, Vector2 position)
        {
            if (phase == TouchPhase.Began || !m_Pointers.TryGetValue(id, out var data))
            {
                if (phase != TouchPhase.Began) return;
                data = new PointerEventData(this) { position = position, m_PressPosition = position };
                m_Pointers[id] = data;
            }
            data.delta = position - data.position;
            data.position = position;
            var over = UIRaycast.Hits(position).FirstOrDefault();

            if (phase == TouchPhase.Began)
            {
                data.m_EligibleForClick = true;
                data.delta = Vector2.zero;
                var pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(data));
                data.m_PointerPress = pressed ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                data.m_PointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
                SetSelectedGameObject(ExecuteEvents.GetEventHandler<ISelectHandler>(over));
                return;
            }

            if (data.m_PointerDrag != null)
            {
                if (!data.m_Dragging && (position - data.m_PressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
                {
                    data.m_Dragging = true;
                    ExecuteEvents.Execute<IBeginDragHandler>(data.m_PointerDrag, h => h.OnBeginDrag(data));
                    if (data.m_PointerPress != data.m_PointerDrag)
                    {
                        ExecuteEvents.Execute<IPointerUpHandler>(data.m_PointerPress, h => h.OnPointerUp(data));
                        data.m_PointerPress = null;
                        data.m_EligibleForClick = false;
                    }
                }
                if (data.m_Dragging && data.delta != Vector2.zero)
                    ExecuteEvents.Execute<IDragHandler>(data.m_PointerDrag, h => h.OnDrag(data));
            }

            if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
            {
                ExecuteEvents.Execute<IPointerUpHandler>(data.m_PointerPress, h => h.OnPointerUp(data));
                if (data.m_EligibleForClick && data.m_PointerPress != null && data.m_PointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
                    ExecuteEvents.Execute<IPointerClickHandler>(data.m_PointerPress, h => h.OnPointerClick(data));
                if (data.m_Dragging) ExecuteEvents.Execute<IEndDragHandler>(data.m_PointerDrag, h => h.OnEndDrag(data));
                m_Pointers.Remove(id);
            }
        }
    }

    /// <summary>The stand-in's UI raycast: which UI objects lie under a screen point.</summary>
    internal static class UIRaycast
    {
        /// <summary>Set by EngineInput: the objects its gestures name at a screen point (the stand-in has no real layout,
        /// so a gesture on a UI object says what is under its finger).</summary>
        internal static Func<Vector2, IEnumerable<GameObject>> NamedTargets;

        internal static List<GameObject> Hits(Vector2 point)
        {
            var hits = new List<GameObject>();
            var popup = TopPopup();
            if (NamedTargets != null)
                foreach (var go in NamedTargets(point))
                    if (go != null && !hits.Contains(go) && !IsBlocked(go) && !IsUnder(go, popup)) hits.Add(go);
            var graphics = Object.FindObjectsOfType<Graphic>()
                .Where(g => g.raycastTarget && g.canvas != null && !IsBlocked(g.gameObject) && !IsUnder(g.gameObject, popup)
                            && ScreenRect(g.rectTransform).Contains(point))
                .Select(g => new { g, order = g.canvas.rootCanvas.sortingOrder, depth = HierarchyIndex(g.transform) })
                .OrderByDescending(x => x.order).ThenByDescending(x => x.depth, new ListComparer());
            foreach (var x in graphics) if (!hits.Contains(x.g.gameObject)) hits.Add(x.g.gameObject);
            if (popup != null && !hits.Contains(popup.gameObject)) hits.Add(popup.gameObject);
            return hits;
        }

        /// <summary>The topmost open popup: the enabled canvas with a GraphicRaycaster (a popup's) of the highest
        /// sorting order, the last made of equals. It covers the screen, so it takes every tap on what lies under
        /// it.</summary>
        internal static Canvas TopPopup() => Object.FindObjectsOfType<GraphicRaycaster>()
            .Select(r => r.GetComponent<Canvas>()).Where(c => c != null && c.enabled)
            .OrderBy(c => c.sortingOrder).ThenBy(c => c.GetInstanceID()).LastOrDefault();

        /// <summary>Under the popup: outside it and not in a canvas sorted above it (a world object is under every
        /// canvas).</summary>
        internal static bool IsUnder(GameObject go, Canvas popup)
        {
            if (popup == null || go.transform.IsChildOf(popup.transform)) return false;
            var canvas = go.GetComponentInParent<Canvas>();
            return canvas == null || canvas.rootCanvas.sortingOrder <= popup.sortingOrder;
        }

        /// <summary>Inactive, or under a CanvasGroup that doesn't block raycasts.</summary>
        internal static bool IsBlocked(GameObject go)
        {
            if (!go.activeInHierarchy) return true;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts) return true;
            }
            return false;
        }

        /// <summary>The screen rectangle of a UI object: its root canvas covers the screen, one canvas unit a pixel with
        /// the origin at the bottom left (without a canvas, its world rectangle).</summary>
        internal static Rect ScreenRect(RectTransform rt)
        {
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            var canvas = rt.GetComponentInParent<Canvas>();
            var root = canvas != null ? canvas.rootCanvas : null;
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
            foreach (var c in corners)
            {
                var rootRt = root != null ? (RectTransform)root.transform : null;
                var s = rootRt != null ? (Vector2)rootRt.InverseTransformPoint(c) - rootRt.rect.min : (Vector2)c;
                min = Vector2.Min(min, s); max = Vector2.Max(max, s);
            }
            return new Rect(min, max - min);
        }

        /// <summary>The sibling indexes from the root down: later in the hierarchy is drawn on top.</summary>
        static List<int> HierarchyIndex(Transform t)
        {
            var path = new List<int>();
            for (; t != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        class ListComparer : IComparer<List<int>>
        {
            public int Compare(List<int> a, List<int> b)
            {
                for (int i = 0; i < Math.Min(a.Count, b.Count); i++)
                    if (a[i] != b[i]) return a[i].CompareTo(b[i]);
                return a.Count.CompareTo(b.Count);
            }
        }
    }
}
