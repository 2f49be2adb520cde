/*
 * Reads touches each frame, raycasts each one into the 2D and 3D scene, and passes the results to
 * the click, drag, hold and multi-touch managers. For each touch the hit buffers are filled first,
 * then the touch phase picks the handler. Began routes hits and then broadcasts touch-down; ended
 * or canceled releases; moved and stationary report hold hits, and moved also updates click
 * cancelling and dragging. After all touches are handled, began and ended phases trigger the
 * multi-touch broadcasts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : Singleton<InputManager>
{
    [SerializeField]
    private bool Use2D = true;
    [SerializeField]
    private bool Use3D = true;

    /// <summary>
    /// The hit buffers are reused for every touch, so a ray crossing more colliders than this keeps
    /// only this many.
    /// </summary>
    private const int RAYCASTHIT_SIZE = 10;
    /// <summary>
    /// This is static so Draggable.OnDestroy can reach it without a reference; it is null until
    /// Awake runs.
    /// </summary>
    public static DragManager dragManager;

    [SerializeField]
    private InputListenerSet listeners;

    /// <summary>
    /// One flag covers all fingers. It is set when any touch begins over UI and cleared when any
    /// finger ends or cancels, so until then moves and stationary touches of every finger are
    /// ignored.
    /// </summary>
    private bool isOverUI;
    private RaycastHit2D[] raycastHits2D = new RaycastHit2D[RAYCASTHIT_SIZE];
    private RaycastHit[] raycastHits3D = new RaycastHit[RAYCASTHIT_SIZE];
    /// <summary>
    /// GetHits writes these counts for the touch being handled, and the handlers read only entries
    /// below them.
    /// </summary>
    private int raycastHit3DCount, raycastHit2DCount;

    private System.Collections.Generic.List<int> activeTouches;

    private ClickManager clickManager;
    private HoldManager holdManager;
    private MultiTouchManager multiTouchManager;

    void Awake()
    {
        activeTouches = new System.Collections.Generic.List<int>();

        clickManager = new ClickManager(listeners);
        dragManager = new DragManager(listeners);
        holdManager = new HoldManager(listeners);
        multiTouchManager = new MultiTouchManager(listeners);
    }
    void Update()
    {
        if (Input.touchCount > 0)
        {
            HandleTouches(Input.touches);
            if (Input.touchCount > 0)
            {
                // This runs after HandleTouches, so multi-touch listeners hear it once per frame
                // however many fingers began; the count includes every current touch.
                if (Input.touches.Any((touch) => touch.phase == TouchPhase.Began))
                {
                    HandleMultiTouchStarted(Input.touchCount);
                }
                // Only Ended counts here, not Canceled. touchCount still includes touches ending
                // this frame, so two fingers lifting together report 2.
                if (Input.touches.Any((touch) => touch.phase == TouchPhase.Ended))
                {
                    HandleMultiTouchEnded(Input.touchCount);
                }
            }
        }
    }
    void HandleMultiTouchStarted(int touchCount)
    {
        multiTouchManager.OnMultiTouchDown(touchCount);
    }
    void HandleMultiTouchEnded(int touchCount)
    {
        multiTouchManager.OnMultiTouchUp(touchCount);
    }
    void HandleTouches(Touch[] touches)
    {
        for (int i = 0; i < touches.Length; i++)
        {
            // This must run before the phase handler, which reads the shared hit buffers for this
            // touch's position.
            GetHits(touches[i].position);
            TouchData touchData = new TouchData()
            {
                ScreenPosition = touches[i].position,
                FingerID = touches[i].fingerId
            };

            switch (touches[i].phase)
            {
                case TouchPhase.Began:
                    TouchDown(touchData);
                    activeTouches.Add(touches[i].fingerId);
                    break;

                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    // Canceled is treated as a release, so pressed clickables and dragged objects
                    // are let go just as on Ended.
                    TouchUp(touchData, touches[i].deltaTime);
                    activeTouches.Remove(touches[i].fingerId);
                    break;

                case TouchPhase.Moved:
                    TouchMoved(touchData, touches[i].deltaTime);
                    break;

                case TouchPhase.Stationary:
                    TouchStationary(touchData, touches[i].deltaTime);
                    break;
            }
        }
    }
    void TouchDown(TouchData touchData)
    {
        // This only sets the flag. A touch that is not over UI does not clear it, so an earlier UI
        // touch by another finger still counts.
        if (IsOverUI(touchData.ScreenPosition))
        {
            isOverUI = true;
        }
        touchData.IsOverUI = isOverUI;

        if (Use3D && !isOverUI && raycastHit3DCount > 0)
        {
            // Only the first 3D hit entry can become the pressed clickable. A null component still
            // records the finger's start position.
            clickManager.OnTouchDownHit(raycastHits3D[0].collider.GetComponent<IClickable>(), touchData);
            // Hits are offered in buffer order to dragging and holding until one whose draggable
            // or holdable has BlocksRaycasts; that hit is still handled, but entries after it are
            // not.
            for (int i = 0; i < raycastHit3DCount; i++)
            {
                IDraggable draggable = raycastHits3D[i].collider.GetComponent<IDraggable>();
                IHoldable holdable = raycastHits3D[i].collider.GetComponent<IHoldable>();

                bool blocksRaycasts = false;
                if (draggable != null)
                {
                    dragManager.OnTouchDownHit(raycastHits3D[i].collider.GetComponent<IDraggable>(), touchData);
                    if (draggable.BlocksRaycasts == true)
                    {
                        blocksRaycasts = true;
                    }
                }

                if (holdable != null)
                {
                    holdManager.OnTouchDownHit(raycastHits3D[i].collider.GetComponent<IHoldable>(), touchData);
                    if (holdable.BlocksRaycasts == true)
                    {
                        blocksRaycasts = true;
                    }
                }

                if (blocksRaycasts)
                {
                    break;
                }
            }
        }

        // The 2D pass runs even after 3D hits, so one touch can grab objects in both worlds and
        // press a clickable from each.
        if (Use2D && !isOverUI && raycastHit2DCount > 0)
        {
            clickManager.OnTouchDownHit(raycastHits2D[0].collider.GetComponent<IClickable>(), touchData);
            for (int i = 0; i < raycastHit2DCount; i++)
            {
                IDraggable draggable = raycastHits2D[i].collider.GetComponent<IDraggable>();
                IHoldable holdable = raycastHits2D[i].collider.GetComponent<IHoldable>();

                bool blocksRaycasts = false;
                if (raycastHits2D[i].collider.GetComponent<IDraggable>() != null)
                {
                    dragManager.OnTouchDownHit(raycastHits2D[i].collider.GetComponent<IDraggable>(), touchData);
                    if (draggable.BlocksRaycasts == true)
                    {
                        blocksRaycasts = true;
                    }
                }

                if (raycastHits2D[i].collider.GetComponent<IHoldable>() != null)
                {
                    holdManager.OnTouchDownHit(raycastHits2D[i].collider.GetComponent<IHoldable>(), touchData);
                    if (holdable.BlocksRaycasts == true)
                    {
                        blocksRaycasts = true;
                    }
                }
                if (blocksRaycasts)
                {
                    break;
                }
            }
        }

        //Regular click and hold
        clickManager.OnTouchDown(touchData);

        // These broadcasts reach listeners on every touch-down, including touches over UI or
        // touches that hit nothing.
        dragManager.OnTouchDown(touchData);

        holdManager.OnTouchDown(touchData);
    }
    void TouchUp(TouchData touchData, float deltaTime)
    {
        // Release hits go to every hit entry, with no BlocksRaycasts stop, and are skipped while
        // the shared UI flag is set.
        if (!isOverUI)
        {
            if (Use3D)
            {
                for (int i = 0; i < raycastHit3DCount; i++)
                {
                    clickManager.OnTouchUpHit(raycastHits3D[i].collider.GetComponent<IClickable>(), touchData);
                }
            }
            if (Use2D)
            {
                for (int i = 0; i < raycastHit2DCount; i++)
                {
                    clickManager.OnTouchUpHit(raycastHits2D[i].collider.GetComponent<IClickable>(), touchData);
                }
            }
        }

        if (isOverUI)
        {
            // This is cleared before the general release calls, and the finger ending need not be
            // the one that set it.
            isOverUI = false;
        }

        // This must follow the hit calls above. OnTouchUpHit consumes a still-pressed pair to
        // raise OnClicked, and this call then sends click-up to pairs the finger left elsewhere.
        clickManager.OnTouchUp(touchData);

        dragManager.OnTouchUp(touchData, deltaTime);

        holdManager.OnTouchUp(touchData);
    }
    void TouchMoved(TouchData touchData, float deltaTime)
    {
        if (isOverUI)
        {
            return;
        }

        // Hold hits for this touch are reported between OnTouchMoveStart and OnTouchMoveEnd. Each
        // hit holdable is reported, up to and including the first that blocks raycasts.
        holdManager.OnTouchMoveStart(touchData);
        if (Use3D)
        {
            for (int i = 0; i < raycastHit3DCount; i++)
            {
                IHoldable holdable = raycastHits3D[i].collider.GetComponent<IHoldable>();
                if (holdable != null)
                {
                    holdManager.OnTouchMovedHit(raycastHits3D[i].collider.GetComponent<IHoldable>(), touchData);

                    if (holdable.BlocksRaycasts == true)
                    {
                        break;
                    }
                }
            }
        }
        if (Use2D)
        {
            for (int i = 0; i < raycastHit2DCount; i++)
            {
                IHoldable holdable =  raycastHits2D[i].collider.GetComponent<IHoldable>();
                if (holdable != null)
                {
                    holdManager.OnTouchMovedHit(raycastHits2D[i].collider.GetComponent<IHoldable>(), touchData);

                    if (holdable.BlocksRaycasts == true)
                    {
                        break;
                    }
                }
            }
        }

        // This can cancel a pending click once the finger has strayed too far from where it
        // pressed.
        clickManager.OnTouchMoved(touchData);

        dragManager.OnTouchMoved(touchData, deltaTime);

        holdManager.OnTouchMoveEnd(touchData);
    }
    /// <summary>
    /// Same hold reporting as a move, but with no click or drag calls, so draggables and drag
    /// listeners get no update while a finger rests.
    /// </summary>
    void TouchStationary(TouchData touchData, float deltaTime)
    {
        if (isOverUI)
        {
            return;
        }

        holdManager.OnTouchMoveStart(touchData);
        if (Use3D)
        {
            for (int i = 0; i < raycastHit3DCount; i++)
            {
                IHoldable holdable = raycastHits3D[i].collider.GetComponent<IHoldable>();
                if (holdable != null)
                {
                    holdManager.OnTouchMovedHit(raycastHits3D[i].collider.GetComponent<IHoldable>(), touchData);

                    if (holdable.BlocksRaycasts == true)
                    {
                        break;
                    }
                }
            }
        }
        if (Use2D)
        {
            for (int i = 0; i < raycastHit2DCount; i++)
            {
                IHoldable holdable = raycastHits2D[i].collider.GetComponent<IHoldable>();
                if (holdable != null)
                {
                    holdManager.OnTouchMovedHit(raycastHits2D[i].collider.GetComponent<IHoldable>(), touchData);

                    if (holdable.BlocksRaycasts == true)
                    {
                        break;
                    }
                }
            }
        }
        holdManager.OnTouchMoveEnd(touchData);
    }
    void GetHits(Vector3 screenPoint)
    {
        if (Camera.main == null)
        {
            return;
        }
        var ray = Camera.main.ScreenPointToRay(screenPoint);

        if (Use2D)
        {
            raycastHit2DCount = Physics2D.GetRayIntersectionNonAlloc(ray, raycastHits2D);
        }
        if (Use3D)
        {
            raycastHit3DCount = Physics.RaycastNonAlloc(ray, raycastHits3D);
        }
    }

    bool IsOverUI(Vector3 screenPosition)
    {
        // This needs an EventSystem in the scene, and any raycast result from any registered
        // raycaster counts as over UI.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current) { position = screenPosition };
        var results = new System.Collections.Generic.List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }
}
