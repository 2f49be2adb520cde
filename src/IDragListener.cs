/*
 * Drag listener contract working on screen positions, with frame delta time for drag and stop.
 */
using UnityEngine;

public interface IDragListener : IInputListener
{
    void OnDragStart(Vector3 screenPosition);
    void OnDrag(Vector3 screenPosition, float deltaTime);
    void OnDragStop(Vector3 screenPosition, float deltaTime);
}
