/*
 * Lays active children out in a fixed number of equal-width columns, left to right and then top to
 * bottom, anchoring each child at its top-left corner. Each row is as tall as its tallest child.
 * The work happens in SetLayoutVertical during Unity's layout rebuild, and size or parent changes
 * mark the layout dirty so that pass runs again. The group's own height is set to the total of the
 * rows and is reported as preferredHeight.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]

public class SimpleGridLayout : LayoutGroup
{
    public override void SetLayoutHorizontal()
    {        
    }

    public override void SetLayoutVertical()
    {
        // Releases the previous drive on all children so that inactive or removed children are no
        // longer locked.
        m_Tracker.Clear();
        UpdateChildrenPosition();    
    }

    [SerializeField] private int columnsCount = 2;
    [SerializeField] private int horizontalSpacing;
    [SerializeField] private int verticalSpacing;

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
        SetDirty();
    }

    protected override void OnBeforeTransformParentChanged()
    {    
        base.OnBeforeTransformParentChanged();
        SetDirty();
    }

    private void UpdateChildrenPosition()
    {
        float width = rectTransform.rect.size.x;
        // Spacing is taken out before dividing; for example, a width of 300 with 2 columns and
        // spacing 10 gives (300 - 10) / 2 = 145 per column.
        float widthToUse = (width - (columnsCount - 1) * horizontalSpacing) / columnsCount;
        float yOffset = 0;
        float highestElementInRow = 0;
        int placed = 0;
        for (int i = 0; i < rectTransform.childCount; i++)
        {
            RectTransform child = rectTransform.GetChild(i).GetComponent<RectTransform> ();
            if (!child.gameObject.activeInHierarchy)
                continue;
            
            m_Tracker.Add(this, child, DrivenTransformProperties.AnchoredPositionX);
            m_Tracker.Add(this, child, DrivenTransformProperties.AnchoredPositionY);
            m_Tracker.Add(this, child, DrivenTransformProperties.SizeDeltaX);
            m_Tracker.Add(this, child, DrivenTransformProperties.AnchorMin);
            m_Tracker.Add(this, child, DrivenTransformProperties.AnchorMax);
            m_Tracker.Add(this, child, DrivenTransformProperties.Pivot);
            int index = placed % columnsCount;
            // The first child of each new row moves down by the previous row's tallest height plus
            // the vertical spacing.
            if (index == 0 && placed > 0)
            {
                yOffset -= highestElementInRow + verticalSpacing;
                highestElementInRow = 0;
            }
            highestElementInRow = Mathf.Max(highestElementInRow, child.rect.size.y);
            float xPos = index * (widthToUse + horizontalSpacing);
            child.anchoredPosition = new Vector2(xPos, yOffset);
            child.sizeDelta = new Vector2(widthToUse, child.sizeDelta.y); 
            child.anchorMin = new Vector2(0, 1);
            child.anchorMax = new Vector2(0, 1);
            child.pivot = new Vector2(0, 1);
            placed++;
        } 
        // Closes the last row, so the height also includes one trailing verticalSpacing; two rows
        // of 50 with spacing 10 end at -120, giving a height of 120.
        yOffset -= highestElementInRow + verticalSpacing;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, yOffset * -1);
        // yOffset is zero or negative here, so preferredHeight reports its positive counterpart,
        // the same value sizeDelta gets.
        m_preferedHeight = yOffset * -1;
    }

    private float m_preferedHeight;

    public override float preferredHeight
    {
        get
        {
            return m_preferedHeight;
        }
    }

    /// <summary>
    /// Left empty because preferredHeight changes only when UpdateChildrenPosition runs.
    /// </summary>
    public override void CalculateLayoutInputVertical()
    {
    }
}
