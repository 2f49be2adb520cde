/*
 * Multi-touch listener contract: add and remove itself, plus down and up callbacks carrying the
 * touch count.
 */
using UnityEngine;

public interface IMultiTouchListener : IInputListener
{
    void AddListener();
    void RemoveListener();
    void OnMultiTouchDown(int touchCount);
    void OnMultiTouchUp(int touchCount);
}
