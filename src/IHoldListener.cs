/*
 * Hold listener contract: add and remove itself, plus start, ongoing and end callbacks carrying
 * touch data.
 */
using UnityEngine;

public interface IHoldListener : IInputListener
{
    void AddListener();
    void RemoveListener();
    void OnHoldStarted(TouchData touchData);
    void OnHoldEnded(TouchData touchData);
    void OnHold(TouchData touchData);
}
