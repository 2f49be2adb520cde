// Stand-in for the Unity engine's input (UnityEngine, InputLegacyModule): Input, Touch, TouchPhase and KeyCode. There is
// no device: each frame's touches and keys are the ones that EngineInput (the stand-in's own API, for the host and the
// tests) plays; the mouse follows the first finger, as Unity's touch-to-mouse simulation does.
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode { None = 0, Space = 32, C = 99, LeftShift = 304 }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public float deltaTime { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        public static int touchCount => EngineInput.s_Touches.Length;
        public static Touch[] touches => (Touch[])EngineInput.s_Touches.Clone();
        public static Touch GetTouch(int index) => EngineInput.s_Touches[index];
        public static Vector3 mousePosition => EngineInput.s_MousePosition;

        public static bool GetKey(KeyCode key) => EngineInput.s_KeysDown.Contains(key);
        public static bool GetKeyDown(KeyCode key) => EngineInput.s_KeysDown.Contains(key);

        /// <summary>The default input manager's "Fire1": the left mouse button, which a finger that touches down presses.</summary>
        public static bool GetButtonDown(string buttonName)
            => buttonName == "Fire1" && EngineInput.s_Touches.Any(t => t.phase == TouchPhase.Began);
    }
}
