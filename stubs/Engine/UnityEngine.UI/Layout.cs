// Stand-in for Unity UI's layout system (UnityEngine.UI, com.unity.ugui): the layout interfaces, LayoutGroup,
// LayoutRebuilder (a marked layout is rebuilt at the end of the frame: its layout controllers are asked to lay out their
// children), LayoutUtility, and the plain layout components; DrivenRectTransformTracker (UnityEngine) records nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Keeps Unity UI's layout types with little of their arithmetic: a marked rect is rebuilt
    /// after the frame by asking the active layout elements and controllers under it to lay out.
    /// The concrete groups, fitters and scalers here only hold their values.
    /// </summary>
    public enum DrivenTransformProperties
    {
        None = 0, AnchoredPositionX = 2, AnchoredPositionY = 4, AnchorMinX = 128, AnchorMinY = 256, AnchorMaxX = 512,
        AnchorMaxY = 1024, SizeDeltaX = 4096, SizeDeltaY = 8192, PivotX = 16384, PivotY = 32768,
        AnchorMin = AnchorMinX | AnchorMinY, AnchorMax = AnchorMaxX | AnchorMaxY, Pivot = PivotX | PivotY
    }

    /// <summary>Marks the properties a layout drives; only the editor uses it, so it keeps nothing here.</summary>
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
        public void Clear() { }
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float preferredWidth { get; }
        float preferredHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [System.NonSerialized] RectTransform m_Rect;
        protected DrivenRectTransformTracker m_Tracker;

        protected RectTransform rectTransform => m_Rect ?? (m_Rect = (RectTransform)transform);

        public virtual void CalculateLayoutInputHorizontal() { }
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();
        /// <summary>
        /// Unity's layout groups report a preferred size built from their children. This base
        /// reports 0 unless a subclass overrides it.
        /// </summary>
        public virtual float preferredWidth => 0;
        public virtual float preferredHeight => 0;
        public virtual int layoutPriority => 0;

        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected override void OnDisable() { m_Tracker.Clear(); LayoutRebuilder.MarkLayoutForRebuild(rectTransform); base.OnDisable(); }

        protected void SetDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }

    /// <summary>Keeps its cell size and spacing; the stand-in doesn't arrange the cells.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; SetDirty(); } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; SetDirty(); } }

        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    public static class LayoutRebuilder
    {
        static readonly List<RectTransform> s_Marked = new List<RectTransform>();

        static LayoutRebuilder()
        {
            // Unity rebuilds marked layouts in the canvas update before rendering. Here they are
            // rebuilt when EngineLoop.AfterFrame fires, and a reset drops any that are still
            // marked.
            EngineLoop.AfterFrame += RebuildMarked;
            EngineLoop.OnReset += () => s_Marked.Clear();
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            // Unity marks the topmost parent that still holds a layout group. This marks the given
            // rect itself, so a group above it is rebuilt only if it is marked too.
            if (rect != null && !s_Marked.Contains(rect)) s_Marked.Add(rect);
        }

        /// <summary>Lays out the subtree: each element computes its sizes (children first), then each controller sets
        /// out its children (parents first), horizontally and then vertically.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null || !layoutRoot.gameObject.activeInHierarchy) return;
            var objects = layoutRoot.gameObject.SelfAndDescendants().Where(g => g.activeInHierarchy).ToList();
            var elements = objects.AsEnumerable().Reverse().SelectMany(g => g.GetComponents<ILayoutElement>()).Where(Active).ToList();
            var controllers = objects.SelectMany(g => g.GetComponents<ILayoutController>()).Where(Active).ToList();
            foreach (var e in elements) e.CalculateLayoutInputHorizontal();
            foreach (var c in controllers) c.SetLayoutHorizontal();
            foreach (var e in elements) e.CalculateLayoutInputVertical();
            foreach (var c in controllers) c.SetLayoutVertical();
        }

        static bool Active(object c) => !(c is Behaviour b) || b.isActiveAndEnabled;

        static void RebuildMarked()
        {
            var marked = s_Marked.ToList();
            s_Marked.Clear();
            foreach (var rect in marked) ForceRebuildLayoutImmediate(rect);
        }
    }

    public static class LayoutUtility
    {
        /// <summary>The preferred size that the layout elements on the object give (the highest priority wins).</summary>
        public static float GetPreferredWidth(RectTransform rect) => Preferred(rect, e => e.preferredWidth);
        public static float GetPreferredHeight(RectTransform rect) => Preferred(rect, e => e.preferredHeight);

        static float Preferred(RectTransform rect, System.Func<ILayoutElement, float> value)
        {
            if (rect == null) return 0;
            float result = 0; int priority = int.MinValue;
            foreach (var e in rect.GetComponents<ILayoutElement>())
            {
                if (e is Behaviour b && !b.isActiveAndEnabled) continue;
                var v = value(e);
                if (v < 0) continue;
                if (e.layoutPriority > priority) { priority = e.layoutPriority; result = v; }
                else if (e.layoutPriority == priority) result = Mathf.Max(result, v);
            }
            return result;
        }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        [SerializeField] float m_AspectRatio = 1;
        public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
    }

    public class GraphicRaycaster : UIBehaviour { }
}
