/*
 * Stacks active children along one axis, starting from a chosen edge and leaving spacing between
 * them. Each child is sized to either its layout-preferred size or its current rect size, and only
 * the position and size on the stacking axis are driven. The total stacked length is kept in
 * runningPosition and reported as preferredHeight. Enabling the component and dimension changes
 * request a rebuild, and all positioning happens in SetLayoutVertical.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class SimpleLayoutGroup : UIBehaviour, ILayoutGroup
{
    /// <summary>
    /// Top and Bottom stack children vertically, while Left and Right stack them horizontally (see
    /// IsVertical).
    /// </summary>
    [SerializeField] RectTransform.Edge EdgeAlign = RectTransform.Edge.Top;
    [SerializeField] float spacing = 0;
    [SerializeField] Style style = Style.preferedSize;

    DrivenRectTransformTracker m_Tracker;
    [NonSerialized] RectTransform m_Rect;

    private RectTransform rectTransform
    {
        get
        {
            if (m_Rect == null)
            {
                m_Rect = GetComponent<RectTransform>();
            }
            return m_Rect;
        }
    }

    /// <summary>
    /// After a layout pass this holds the stacked length; preferredHeight returns it for either
    /// axis.
    /// </summary>
    private float runningPosition = 0;
    public float minWidth { get { return 0; } }
    public float preferredWidth { get { return rectTransform.rect.size.x; } }
    public float flexibleWidth { get { return 0; } }
    public float minHeight { get { return 0; } }
    public float preferredHeight { get { return runningPosition; } }
    public float flexibleHeight { get { return 0; } }
    public int layoutPriority { get { return 1; } }

    protected override void OnEnable()
    {
        base.OnEnable();
        SetDirty();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        m_Tracker.Clear();
        // Marks the rebuild directly because SetDirty returns early once the component is no
        // longer active.
        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
    }

    private enum Style
    {
        preferedSize,
        actualSize
    }

    /// <summary>
    /// Empty on purpose: horizontal stacks are also positioned in SetLayoutVertical.
    /// </summary>
    public void SetLayoutHorizontal()
    {
    }

    public virtual void SetLayoutVertical()
    {
        m_Tracker.Clear();
        UpdateChildrenPosition();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        SetDirty();
    }

    void UpdateChildrenPosition()
    {
        Transform t = transform;
        // Reset on every pass; with no active children, the final subtraction leaves it at
        // -spacing.
        runningPosition = 0;
        for (int i = 0; i < t.childCount; i++)
        {

            RectTransform child = t.GetChild(i).GetComponent<RectTransform>();
            if (!child.gameObject.activeInHierarchy)
                continue;
            if(IsVertical())
            {
                m_Tracker.Add(this, child, DrivenTransformProperties.AnchoredPositionY);
                m_Tracker.Add(this, child, DrivenTransformProperties.SizeDeltaY);
            }
            else
            {
                m_Tracker.Add(this, child, DrivenTransformProperties.AnchoredPositionX);
                m_Tracker.Add(this, child, DrivenTransformProperties.SizeDeltaX);
            }
            float size = 0;

            // preferedSize asks LayoutUtility, which honours the child's layout elements, while
            // actualSize keeps whatever size the child currently has.
            if (style == Style.preferedSize)
                size = ((IsVertical()) ? LayoutUtility.GetPreferredHeight(child) : LayoutUtility.GetPreferredWidth(child));
            else if(style == Style.actualSize)
                size = ((IsVertical()) ? child.rect.size.y : child.rect.size.x);

            // For example, sizes 40 and 60 with spacing 5 give insets of 0 and 45, and a final
            // length of 110 - 5 = 105.
            child.SetInsetAndSizeFromParentEdge(EdgeAlign, runningPosition, size);
            runningPosition += size + spacing;
        }
        //Remove spacing at the end
        runningPosition -= spacing;
    }

    bool IsVertical()
    {
        return (EdgeAlign == RectTransform.Edge.Top || EdgeAlign == RectTransform.Edge.Bottom);
    }

    protected void SetDirty()
    {
        if (!IsActive())
            return;
        LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
    }

    public void CalculateLayoutInputHorizontal()
    {
    }

    public void CalculateLayoutInputVertical()
    {
    }
}
