// The stand-in's own input API (not a Unity API): the host and the tests tap, hold and drag at a screen point or on a
// GameObject, press keys and type into input fields. A gesture plays over frames as a finger's touches (Began, then
// Moved or Stationary, then Ended) that Input reports and that the EventSystem turns into pointer events. A GameObject
// gives its screen point: a world object through Camera.main.WorldToScreenPoint, a UI object from its canvas; a UI
// object (or one with pointer handlers) also counts as under the finger at that point, since nothing is laid out,
// unless it lies under an open popup, which takes the tap.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineInput
    {
        class Gesture
        {
            internal int finger, frame;
            internal Vector2 start, end, last;
            internal GameObject startTarget, endTarget;
            internal Func<Gesture, (TouchPhase, Vector2)> next;
            internal float began;
            internal bool done;
        }

        internal static Touch[] s_Touches = new Touch[0];
        internal static Vector3 s_MousePosition;
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly List<Gesture> s_Gestures = new List<Gesture>();
        static readonly List<Gesture> s_ThisFrame = new List<Gesture>();
        static readonly List<KeyCode> s_PendingKeys = new List<KeyCode>();
        static bool s_KeysPlayed;

        static EngineInput()
        {
            EngineLoop.BeforeUpdate += PlayFrame;
            EngineLoop.OnReset += () =>
            {
                s_Gestures.Clear(); s_ThisFrame.Clear(); s_PendingKeys.Clear(); s_KeysDown.Clear();
                s_Touches = new Touch[0]; s_MousePosition = Vector3.zero;
            };
            EngineLoop.AfterFrame += () => s_ThisFrame.Clear();
            UIRaycast.NamedTargets = NamedTargets;
        }

        /// <summary>Game time a gesture may take before a waiting call gives up.</summary>
        public static float MaxGestureSeconds { get; set; } = 30f;

        /// <summary>True while a gesture or a key press is still to play.</summary>
        public static bool Busy => s_Gestures.Count > 0 || s_PendingKeys.Count > 0;

        // ---- gestures ----
        /// <summary>Touches down and up at the object (two frames). With wait, runs the frames until the finger is up.</summary>
        public static void Tap(GameObject target, bool wait = true) => Play(Make(target, target, (g) => g.frame == 0 ? (TouchPhase.Began, g.start) : (TouchPhase.Ended, g.start)), wait);
        public static void Tap(Vector2 screenPoint, bool wait = true) => Play(Make(screenPoint, screenPoint, (g) => g.frame == 0 ? (TouchPhase.Began, g.start) : (TouchPhase.Ended, g.start)), wait);

        /// <summary>Touches down at the object, stays still for the given game time, then lifts.</summary>
        public static void Hold(GameObject target, float seconds, bool wait = true) => Play(Make(target, target, HoldStep(seconds)), wait);
        public static void Hold(Vector2 screenPoint, float seconds, bool wait = true) => Play(Make(screenPoint, screenPoint, HoldStep(seconds)), wait);

        /// <summary>Touches down at the first object, moves in a straight line to the second over the given frames, then lifts.</summary>
        public static void Drag(GameObject from, GameObject to, int frames = 10, bool wait = true) => Play(Make(from, to, DragStep(frames)), wait);
        public static void Drag(GameObject from, Vector2 toScreenPoint, int frames = 10, bool wait = true)
        {
            var g = Make(from, null, DragStep(frames));
            g.end = toScreenPoint;
            Play(g, wait);
        }
        public static void Drag(Vector2 fromScreenPoint, Vector2 toScreenPoint, int frames = 10, bool wait = true) => Play(Make(fromScreenPoint, toScreenPoint, DragStep(frames)), wait);

        /// <summary>Presses the keys together for one frame.</summary>
        public static void PressKey(params KeyCode[] keys)
        {
            s_PendingKeys.AddRange(keys);
            EngineLoop.RunFrames(1);
        }

        /// <summary>Types into the input field on the object (or its children) as the player does: selects it (onSelect),
        /// sets the text (onValueChanged), and leaves it (onDeselect) or, with submit, presses return (onSubmit). False
        /// when there is no field, or it is inactive, not interactable or under an open popup, as the player couldn't
        /// type there.</summary>
        public static bool Type(GameObject target, string text, bool submit = false)
        {
            var field = target.GetComponentInChildren<ITypeTarget>(true);
            if (!(field is Selectable s) || !s.IsActive() || !s.IsInteractable() || PopupOver(s.gameObject) != null)
            { Debug.LogWarning($"EngineInput.Type: no input field to type into on {target.name}"); return false; }
            EnsureEventSystem();
            field.TypeText(text, submit);
            return true;
        }

        /// <summary>Picks the option with that index in the dropdown on the object (or its children), as the player
        /// does (not under an open popup).</summary>
        public static bool Choose(GameObject target, int option)
        {
            var dropdown = target.GetComponentInChildren<TMPro.TMP_Dropdown>(true);
            if (dropdown == null || !dropdown.IsActive() || !dropdown.IsInteractable() || PopupOver(dropdown.gameObject) != null)
            { Debug.LogWarning($"EngineInput.Choose: no dropdown to choose in on {target.name}"); return false; }
            dropdown.value = option;
            return true;
        }

        /// <summary>Where an object is on the screen: the centre of a UI object's rectangle, or a world object's position
        /// through the main camera.</summary>
        public static Vector2 ScreenPoint(GameObject target)
        {
            if (IsUI(target)) return UIRaycast.ScreenRect((RectTransform)target.transform).center;
            var cam = Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(target.transform.position) : (Vector2)target.transform.position;
        }

        /// <summary>The open popup that takes a tap on the object, which lies under it; null when the tap reaches the
        /// object.</summary>
        public static GameObject PopupOver(GameObject target)
        {
            var popup = UIRaycast.TopPopup();
            return UIRaycast.IsUnder(target, popup) ? popup.gameObject : null;
        }

        // ---- playing ----
        static bool IsUI(GameObject go) => go.GetComponentInParent<Canvas>(true) != null || go.GetComponentInParent<UIBehaviour>(true) != null;
        static bool TakesPointerEvents(GameObject go) => IsUI(go) || go.GetComponentInParent<IEventSystemHandler>(true) != null;

        static Gesture Make(GameObject from, GameObject to, Func<Gesture, (TouchPhase, Vector2)> next)
        {
            var g = Make(ScreenPoint(from), to != null ? ScreenPoint(to) : Vector2.zero, next);
            g.startTarget = TakesPointerEvents(from) ? from : null;
            g.endTarget = to != null && TakesPointerEvents(to) ? to : null;
            return g;
        }

        static Gesture Make(Vector2 from, Vector2 to, Func<Gesture, (TouchPhase, Vector2)> next)
        {
            int finger = 0;
            while (s_Gestures.Any(x => x.finger == finger)) finger++;
            return new Gesture { finger = finger, start = from, end = to, last = from, next = next };
        }

        static Func<Gesture, (TouchPhase, Vector2)> HoldStep(float seconds)
            => g => g.frame == 0 ? (TouchPhase.Began, g.start)
                : Time.time - g.began < seconds - 1e-4f ? (TouchPhase.Stationary, g.start) : (TouchPhase.Ended, g.start);

        static Func<Gesture, (TouchPhase, Vector2)> DragStep(int frames)
            => g => g.frame == 0 ? (TouchPhase.Began, g.start)
                : g.frame <= frames ? (TouchPhase.Moved, Vector2.Lerp(g.start, g.end, g.frame / (float)Math.Max(1, frames))) : (TouchPhase.Ended, g.end);

        static void Play(Gesture g, bool wait)
        {
            EnsureEventSystem();
            s_Gestures.Add(g);
            if (wait) EngineLoop.RunUntil(() => g.done, MaxGestureSeconds);
        }

        /// <summary>Every scene with UI carries an EventSystem; the scenes aren't written, so one is made where none is.</summary>
        static void EnsureEventSystem()
        {
            if (EventSystem.current == null) new GameObject("EventSystem").AddComponent<EventSystem>();
        }

        static void PlayFrame()
        {
            s_KeysDown.Clear();
            foreach (var k in s_PendingKeys) s_KeysDown.Add(k);
            s_PendingKeys.Clear();

            s_ThisFrame.Clear();
            var touches = new List<Touch>();
            foreach (var g in s_Gestures.OrderBy(x => x.finger).ToList())
            {
                if (g.frame == 0) g.began = Time.time;
                var (phase, position) = g.next(g);
                g.frame++;
                touches.Add(new Touch { fingerId = g.finger, phase = phase, position = position, deltaTime = Time.deltaTime });
                g.last = position;
                s_ThisFrame.Add(g);
                if (phase == TouchPhase.Ended) { g.done = true; s_Gestures.Remove(g); }
            }
            s_Touches = touches.ToArray();
            if (touches.Count > 0) s_MousePosition = touches[0].position;

            var es = EventSystem.current;
            if (es != null)
                foreach (var t in touches) es.ProcessPointer(t.fingerId, t.phase, t.position);
        }

        static IEnumerable<GameObject> NamedTargets(Vector2 point)
        {
            foreach (var g in s_ThisFrame)
            {
                if (g.startTarget != null && (point - g.start).sqrMagnitude < 0.25f) yield return g.startTarget;
                if (g.endTarget != null && (point - g.end).sqrMagnitude < 0.25f) yield return g.endTarget;
            }
        }
    }
}
