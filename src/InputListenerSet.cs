/*
 * A shared asset where listener components and the input managers meet. Components add themselves
 * while enabled, and the managers call the broadcast methods, which pass each event to every
 * listener of that kind. An object that implements several listener interfaces is placed in each
 * matching list. The lists are rebuilt empty whenever the asset is enabled, so registrations do
 * not carry over between loads.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Minigames/Input Listener Set")]
public class InputListenerSet : ScriptableObject
{
    /// <summary>
    /// These lists are filled only at run time. Duplicates are not checked, so a listener added
    /// twice receives each event twice.
    /// </summary>
    public List<IClickListener> clickListeners = new List<IClickListener>();
    public List<IDragListener> dragListeners = new List<IDragListener>();
    public List<IHoldListener> holdListeners = new List<IHoldListener>();
    public List<IMultiTouchListener> multiTouchListeners = new List<IMultiTouchListener>();

    public void OnEnable()
    {
        clickListeners = new List<IClickListener>();
        dragListeners = new List<IDragListener>();
        holdListeners = new List<IHoldListener>();
        multiTouchListeners = new List<IMultiTouchListener>();
    }

    public void OnClickDown(TouchData touchData)
    {
        // The reverse index loop lets a click listener remove itself during its own callback
        // without skipping the others.
        for (int i = clickListeners.Count - 1; i >= 0; i--)
        {
            clickListeners[i].OnClickDown(touchData);
        }
    }
    public void OnClickUp(TouchData touchData)
    {
        for (int i = clickListeners.Count - 1; i >= 0; i--)
        {
            clickListeners[i].OnClickUp(touchData);
        }
    }

    public void OnDrag(Vector3 screenPosition, float deltaTime)
    {
        // foreach over a List throws if the list changes, so drag, hold and multi-touch callbacks
        // must not add or remove listeners.
        foreach (var listener in dragListeners)
        {
            listener.OnDrag(screenPosition, deltaTime);
        }
    }
    public void OnDragStart(Vector3 screenPosition)
    {
        foreach (var listener in dragListeners)
        {
            listener.OnDragStart(screenPosition);
        }
    }
    public void OnDragStop(Vector3 screenPosition, float deltaTime)
    {
        foreach (var listener in dragListeners)
        {
            listener.OnDragStop(screenPosition, deltaTime);
        }
    }

    public void OnHold(TouchData touchData)
    {
        foreach (var listener in holdListeners)
        {
            listener.OnHold(touchData);
        }
    }
    public void OnHoldStarted(TouchData touchData)
    {
        foreach (var listener in holdListeners)
        {
            listener.OnHoldStarted(touchData);
        }
    }
    public void OnHoldEnded(TouchData touchData)
    {
        foreach (var listener in holdListeners)
        {
            listener.OnHoldEnded(touchData);
        }
    }

    public void OnMultiTouchDown(int touchCount)
    {
        foreach (var listener in multiTouchListeners)
        {
            listener.OnMultiTouchDown(touchCount);
        }
    }
    public void OnMultiTouchUp(int touchCount)
    {
        foreach (var listener in multiTouchListeners)
        {
            listener.OnMultiTouchUp(touchCount);
        }
    }

    /// <summary>
    /// Returns true when the listener implements at least one of the four listener interfaces; an
    /// object that matches none is ignored.
    /// </summary>
    public bool AddListener(IInputListener listener)
    {
        bool addedListener = false;
        if (listener is IClickListener)
        {
            clickListeners.Add(listener as IClickListener);
            addedListener = true;
        }
        if (listener is IDragListener)
        {
            dragListeners.Add(listener as IDragListener);
            addedListener = true;
        }
        if (listener is IHoldListener)
        {
            holdListeners.Add(listener as IHoldListener);
            addedListener = true;
        }
        if (listener is IMultiTouchListener)
        {
            multiTouchListeners.Add(listener as IMultiTouchListener);
            addedListener = true;
        }

        return addedListener;
    }
    /// <summary>
    /// Returns true on an interface match alone, even if the listener was never in that list,
    /// because the result of List.Remove is not used.
    /// </summary>
    public bool RemoveListener(IInputListener listener)
    {
        bool removedListener = false;
        if (listener is IClickListener)
        {
            clickListeners.Remove(listener as IClickListener);
            removedListener = true;
        }
        if (listener is IDragListener)
        {
            dragListeners.Remove(listener as IDragListener);
            removedListener = true;
        }
        if (listener is IHoldListener)
        {
            holdListeners.Remove(listener as IHoldListener);
            removedListener = true;
        }
        if (listener is IMultiTouchListener)
        {
            multiTouchListeners.Remove(listener as IMultiTouchListener);
            removedListener = true;
        }

        return removedListener;
    }
}
