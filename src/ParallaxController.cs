using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Scrolls its parallax layers together. Every layer takes the same scroll, from 0,0 to 1,1, and
/// moves by its own travel, so a deep layer that is barely wider than the view moves little. The
/// box collider is the view: dragging on it scrolls so that the draggable layer follows the finger.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class ParallaxController : MonoBehaviour, IDraggable
{
    public ParallaxLayer[] layers;
    public int draggableLayer;
    public Vector2 scroll = new Vector2(0.5f, 0.5f);
    public BoxCollider boxCollider;
    public UnityEvent<Vector2> OnValueChanged = new UnityEvent<Vector2>();

    private Vector3 lastDragPoint;

    public bool IsSingleTouch { get { return true; } }
    public bool BlocksRaycasts { get { return false; } }

    private void Awake()
    {
        if (boxCollider == null)
        {
            boxCollider = GetComponent<BoxCollider>();
        }

        foreach (ParallaxLayer layer in layers)
        {
            layer.UpdateSizeAndOffset();
        }
        SetScroll(scroll);
    }

    /// <summary>
    /// The view may have been resized since the last call (WorldMapController fits the collider to
    /// the screen), so each layer's travel is measured against the collider's current size.
    /// </summary>
    public void SetScroll(Vector2 scroll)
    {
        this.scroll = scroll;
        foreach (ParallaxLayer layer in layers)
        {
            layer.UpdateScrollAreaSize(boxCollider.size);
            layer.SetScroll(scroll);
        }
        OnValueChanged.Invoke(scroll);
    }

    public void OnDragStart(TouchData touchData)
    {
        lastDragPoint = Camera.main.ScreenToWorldPoint(touchData.ScreenPosition);
    }

    /// <summary>
    /// Example: a draggable layer with 20 units of travel, dragged 5 units to the right, scrolls by
    /// 0.25 on x. An axis without travel keeps its scroll.
    /// </summary>
    public void OnDrag(TouchData touchData, float deltaTime)
    {
        Vector3 point = Camera.main.ScreenToWorldPoint(touchData.ScreenPosition);
        Vector2 moved = point - lastDragPoint;
        lastDragPoint = point;

        Vector2 travel = layers[draggableLayer].extents;
        Vector2 change = new Vector2(travel.x > 0 ? moved.x / travel.x : 0, travel.y > 0 ? moved.y / travel.y : 0);
        SetScroll((scroll + change).Clamp01());
    }

    public void OnDragStop(TouchData touchData, float deltaTime)
    {
        OnDrag(touchData, deltaTime);
    }
}
