/*
 * Concrete serializable event types, so these event fields can be edited in Unity's inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class DragEvent : UnityEvent<Vector3, float> { }
[System.Serializable]
public class Vector3Event : UnityEvent<Vector3> { }
[System.Serializable]
public class TouchDataEvent : UnityEvent<TouchData> { }
[System.Serializable]
public class IntEvent : UnityEvent<int> { }
