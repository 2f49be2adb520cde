using UnityEngine;

//creates a parallaxLayer on the object that goes from 0,0 to 1,1.
public class ParallaxLayer : MonoBehaviour
{
    /// <summary>
    /// When true, bounds keeps the value set in the inspector and UpdateSizeAndOffset leaves it
    /// untouched.
    /// </summary>
    public bool useCustomArea = false;

    public Vector2 scroll; //goes from 0,0 to 1,1. Can be set to whatever, but might cause issues. Includes all movement and right/left. for a seamless layer, it has to be given margins to prevent stuttering due to discrete pixels.

    [ShowIf("useCustomArea", true)]
    public Bounds bounds;               //world space of the bounds of this. Defined either by user or auto-set.

    [HideInInspector]
    public Vector2 extents;             //the extents (travel in centimeters/units) for each axis.
    private Vector2 scrollSize;         //the extents contained in the camera. This means that the actual parallax extents doesn't go all the way from 0,0 to 1,1.
    public bool isHorizontal = true;    //if it should calc horizontal movement. usually this only makes sense to turn off when this layer isn't a parallax layer at all, but it anchored to the watertower for example.
    public bool isVertical = true;      //if it should calc vertical movement. usually this only makes sense to turn off when this layer isn't a parallax layer at all, but it anchored to the watertower for example.

    public void UpdateScrollAreaSize(Vector2 scrollSize)
    {
        // Travel is the part of the layer wider than the visible area. Example: bounds 30 wide
        // with a scroll area 10 wide leaves 20 units of travel.
        this.extents = BoundsSize() - scrollSize;
        this.scrollSize = scrollSize;
    }

    public void SetScroll(Vector2 scroll)
    {
        // An axis with movement turned off keeps its previous scroll value, so the layer stays
        // still on that axis.
        Vector2 test = scroll;
        if (!isHorizontal)
        {
            test.x = this.scroll.x;
        }
        if (!isVertical)
        {
            test.y = this.scroll.y;
        }
        this.scroll = test;
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        // Scroll 0.5 centres the layer, so offset runs from -0.5 to 0.5. Example: bounds 30,
        // scroll area 10, scroll.x 1 gives 15 - 5 = 10 units, minus bounds.center.x.
        Vector2 offset = scroll - (Vector2.one * 0.5f);
        Vector2 boundsSize = BoundsSize();
        transform.localPosition = new Vector3(offset.x * boundsSize.x - offset.x * scrollSize.x - bounds.center.x, offset.y * boundsSize.y - offset.y * scrollSize.y - bounds.center.y, transform.localPosition.z);
    }

    //returns a value between 0,0 and 1,1 that shows where in its regular range it's located. Used for shifting.
    //dont need for vertical currently, but easy to make.
    public Vector2 GetNormalizedPosition(Vector3 position)
    {
        // Only x is measured against the layer's travel, and y is divided by that same horizontal
        // range. Zero extents.x divides by zero.
        float horizontalCornerLow = transform.position.x - (extents.x / 2f);
        float horizontalCornerHigh = transform.position.x + (extents.x / 2f);
        float horizontalRange = horizontalCornerHigh - horizontalCornerLow;
        Vector2 pos = new Vector2(position.x - horizontalCornerLow, position.y);
        return pos / horizontalRange;
    }

    /// <summary>
    /// Returns how far the position lies past either edge, in units, and zero inside the range.
    /// Example: normalized x -0.25 with extents.x 20 gives -5.
    /// </summary>
    public Vector2 GetExceedingPosition(Vector3 position)
    {
        Vector2 normalizedPos = GetNormalizedPosition(position);
        if (normalizedPos.x < 0f)
        {
            return normalizedPos * extents;
        }
        else if (normalizedPos.x > 1f)
        {
            return (normalizedPos - Vector2.one) * extents;
        }
        return Vector2.zero;
    }

    public void UpdateSizeAndOffset(bool changeHorizontal = true, bool changeVertical = true)
    {
        if (!useCustomArea)
        {
            // Bounds becomes the union of all child sprite bounds in world space.
            SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
            if (renderers.Length < 1)
            {
                Debug.LogWarning("Parallax layer " + gameObject.name + " couldn't find width and offset as it doesn't have any sprite renderers.");
                // With no sprites, size and center collapse to zero, so BoundsSize returns zero.
                bounds.size = Vector2.zero;
                bounds.center = Vector2.zero;
                return;
            }
            bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++)
            {
                if (renderers[i].bounds.min.x < bounds.min.x)
                {
                    bounds.min = new Vector2(renderers[i].bounds.min.x, bounds.min.y);
                }
                if (renderers[i].bounds.min.y < bounds.min.y)
                {
                    bounds.min = new Vector2(bounds.min.x, renderers[i].bounds.min.y);
                }
                if (renderers[i].bounds.max.x > bounds.max.x)
                {
                    bounds.max = new Vector2(renderers[i].bounds.max.x, bounds.max.y);
                }
                if (renderers[i].bounds.max.y > bounds.max.y)
                {
                    bounds.max = new Vector2(bounds.max.x, renderers[i].bounds.max.y);
                }
            }

            Vector2 oldCenter = bounds.center;
            // Converts the world centre into an offset from this transform. An axis that is not
            // changed keeps the world-space value.
            bounds.center = bounds.center - transform.position;
            if (!changeHorizontal)
            {
                bounds.center = new Vector3(oldCenter.x, bounds.center.y, bounds.center.z);
            }
            if (!changeVertical)
            {
                bounds.center = new Vector3(bounds.center.x, oldCenter.y, bounds.center.z);
            }

            if (bounds.size.x == 0f || bounds.size.y == 0f)
            {
                Debug.LogWarning($"You probably need to attach an image to {renderers[0].gameObject.name}'s SpriteRenderer");
            }
        }
    }

    public Vector2 UpdateLayerAndKeepVisualScroll(bool changeHorizontal = true, bool changeVertical = true)
    {
        // Keeps the layer visually in place by turning scroll into a distance before the bounds
        // change. Example: scroll 0.5 over extents 20 is 10 units, which becomes 0.25 of new
        // extents 40.
        Vector2 oldScrollDistance = scroll * extents;
        UpdateSizeAndOffset(changeHorizontal, changeVertical);
        extents = BoundsSize() - scrollSize;

        return oldScrollDistance / extents;
    }

    public Vector2 BoundsSize() { return new Vector2(bounds.size.x, bounds.size.y); }
}
