// Stand-in for the Unity engine's player loop (not a Unity API): runs [RuntimeInitializeOnLoadMethod] methods, loads the
// first scene and runs frames — Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, deferred Destroy —
// with Time advanced in fixed steps of game time. The host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineLoop
    {
        enum Phase { Outside, Fixed, Update, EndOfFrame }

        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Task> s_PendingTasks = new List<Task>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly ConcurrentQueue<Action> s_MainThread = new ConcurrentQueue<Action>();
        static Phase s_Phase = Phase.Outside;
        static float s_FixedAccumulator;

        /// <summary>Length of one frame in game time (the game asks for 60 frames a second).</summary>
        public static float FrameTime { get; set; } = 1f / 60f;
        public static bool QuitRequested { get; internal set; }

        // Hooks for the other engine modules (input, event system, physics, audio, video) in this stand-in.
        internal static event Action BeforeUpdate;
        internal static event Action FixedStep;
        internal static event Action AfterFrame;
        internal static event Action OnReset;

        /// <summary>Clears every object, scene, coroutine and timer, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.AllObjects().Where(g => g.transform.parent == null))
            {
                try { go.DestroyNow(); } catch (Exception e) { Debug.LogException(e); }
            }
            GameObject.ForgetAll();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_PendingTasks.Clear();
            s_FixedAccumulator = 0;
            s_Phase = Phase.Outside;
            QuitRequested = false;
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            ScriptableObject.s_Live.Clear();
            OnReset?.Invoke();
        }

        /// <summary>Starts the player as Unity does: BeforeSceneLoad methods, the first scene, AfterSceneLoad methods.</summary>
        public static void Boot(string firstScene)
        {
            var methods = typeof(EngineLoop).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => new { m, a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() })
                .Where(x => x.a != null && x.m.GetParameters().Length == 0).ToList();
            void RunInit(Func<RuntimeInitializeLoadType, bool> when)
            {
                foreach (var x in methods.Where(x => when(x.a.loadType)))
                {
                    try { x.m.Invoke(null, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            }
            SceneManagement.SceneManager.PrepareFirstScene(firstScene);
            // Every load type but AfterSceneLoad runs together here, in the order reflection lists
            // the methods, whereas Unity runs SubsystemRegistration, AfterAssembliesLoaded,
            // BeforeSplashScreen and BeforeSceneLoad methods each in their own turn.
            RunInit(t => t != RuntimeInitializeLoadType.AfterSceneLoad);
            SceneManagement.SceneManager.LoadFirstScene(firstScene);
            RunInit(t => t == RuntimeInitializeLoadType.AfterSceneLoad);
        }

        public static void RunFrames(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Frame(); }
        public static void RunSeconds(float seconds) { var end = Time.unscaledTime + seconds; while (Time.unscaledTime < end - 1e-4f && !QuitRequested) Frame(); }
        /// <summary>Runs frames until the condition holds (true) or the game time runs out (false).</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            var end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end || QuitRequested) return false;
                Frame();
            }
            return true;
        }

        public static void Frame()
        {
            WaitForPendingTasks();
            // Each frame advances game time by the fixed FrameTime, however much real time has
            // passed, whereas Unity measures the real time since the last frame.
            var dt = FrameTime;
            Time.s_UnscaledDeltaTime = dt;
            Time.s_UnscaledTime += dt;
            Time.s_DeltaTime = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
            Time.s_FrameCount++;

            SceneManagement.SceneManager.ProcessPending();

            s_Phase = Phase.Fixed;
            s_FixedAccumulator += Time.s_DeltaTime;
            while (Time.fixedDeltaTime > 0 && s_FixedAccumulator >= Time.fixedDeltaTime)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_FixedTime += Time.fixedDeltaTime;
                ForEachStarted("FixedUpdate");
                FixedStep?.Invoke();
                RunCoroutines(Phase.Fixed);
            }

            s_Phase = Phase.Update;
            BeforeUpdate?.Invoke();
            StartPending();
            ForEachStarted("Update");
            RunCoroutines(Phase.Update);
            // Behaviours made during Update or by a coroutine start within the same frame, before LateUpdate.
            StartPending();
            ForEachStarted("LateUpdate");

            s_Phase = Phase.EndOfFrame;
            RunCoroutines(Phase.EndOfFrame);
            AfterFrame?.Invoke();
            s_Phase = Phase.Outside;

            var due = s_PendingDestroy.Where(p => p.Value <= Time.s_Time).ToList();
            foreach (var p in due)
            {
                s_PendingDestroy.Remove(p);
                try { p.Key.DestroyNow(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void StartPending()
        {
            for (int pass = 0; pass < 4; pass++)
            {
                var toStart = s_Behaviours.Where(b => !b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled).ToList();
                if (toStart.Count == 0) break;
                foreach (var b in toStart)
                {
                    if (b.m_Started || b.m_Destroyed || !b.isActiveAndEnabled) continue;
                    b.m_Started = true;
                    if (Call(b, "Start") is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine, null);
                }
            }
        }

        static void ForEachStarted(string method)
        {
            foreach (var b in s_Behaviours.ToList())
                if (b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled) Call(b, method);
        }

        // ---- behaviours ----
        internal static void Register(Behaviour b) { s_Behaviours.Add(b); }
        internal static void Unregister(Behaviour b) { s_Behaviours.Remove(b); }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                {
                    // Only methods without parameters match, so a message method that takes an
                    // argument is never found here, though Unity calls such methods with their
                    // argument.
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.IsAbstract);
                    if (m != null) break;
                }
                s_Methods[(type, name)] = m;
                return m;
            }
        }

        /// <summary>Calls a message method (Awake, Update…) if the object declares one; an exception is logged, as Unity does.</summary>
        internal static object Call(object target, string method)
        {
            var m = FindMethod(target.GetType(), method);
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || c.m_Done) { c.m_Done = true; return; }
            var y = c.m_Routine.Current;
            c.m_Waiting = y;
            c.m_WaitFrame = Time.frameCount;
            if (y is WaitForSeconds w) c.m_WaitUntil = Time.time + w.m_Seconds;
            else if (y is WaitForEndOfFrame) c.m_WaitUntil = s_Phase == Phase.EndOfFrame ? 1 : 0;
            else if (y is IEnumerator e && !(y is CustomYieldInstruction)) c.m_Waiting = StartCoroutine(c.m_Owner, e, null);
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            switch (c.m_Waiting)
            {
                case WaitForEndOfFrame _:
                    return phase == Phase.EndOfFrame && (c.m_WaitUntil == 0 || Time.frameCount > c.m_WaitFrame);
                case WaitForFixedUpdate _:
                    return phase == Phase.Fixed && Time.frameCount > c.m_WaitFrame;
                case WaitForSeconds _:
                    return phase == Phase.Update && Time.frameCount > c.m_WaitFrame && Time.time >= c.m_WaitUntil - 1e-5f;
                case Coroutine child:
                    return phase == Phase.Update && (child.m_Done);
                case CustomYieldInstruction cy:
                    return phase == Phase.Update && !cy.keepWaiting;
                case AsyncOperation op:
                    return phase == Phase.Update && op.isDone;
                default:
                    return phase == Phase.Update && Time.frameCount > c.m_WaitFrame;
            }
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (var c in s_Coroutines.ToList())
            {
                if (c.m_Done) continue;
                // Here only a destroyed or missing owner ends its coroutines; Unity also stops
                // them when the owner's GameObject is deactivated.
                if (c.m_Owner == null || c.m_Owner.m_Destroyed) { c.m_Done = true; continue; }
                if (Ready(c, phase)) Step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine c) { if (c != null && c.m_Owner == owner) c.m_Done = true; }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in s_Coroutines) if (c.m_Owner == owner && c.m_Routine == routine) c.m_Done = true;
        }
        internal static void StopCoroutine(MonoBehaviour owner, string name) { StopCoroutinesWhere(owner, n => n == name); }
        internal static void StopAllCoroutines(MonoBehaviour owner) { foreach (var c in s_Coroutines) if (c.m_Owner == owner) c.m_Done = true; }
        internal static void StopCoroutinesWhere(MonoBehaviour owner, Func<string, bool> match)
        {
            foreach (var c in s_Coroutines) if (c.m_Owner == owner && match(c.m_Name)) c.m_Done = true;
        }
        internal static bool HasCoroutine(MonoBehaviour owner, Func<string, bool> match)
            => s_Coroutines.Any(c => !c.m_Done && c.m_Owner == owner && match(c.m_Name));

        // ---- destroy and pending work ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.s_Time + Math.Max(0, delay)));
        }

        /// <summary>Work the frame waits for before it runs (web requests), so that a reply arrives in the next frame.</summary>
        internal static void AddPendingTask(Task t) { lock (s_PendingTasks) s_PendingTasks.Add(t); }

        static void WaitForPendingTasks()
        {
            Task[] tasks;
            lock (s_PendingTasks) { tasks = s_PendingTasks.ToArray(); s_PendingTasks.Clear(); }
            foreach (var t in tasks)
            {
                // The frame blocks until each pending task ends, waiting up to 60 seconds for
                // each, so a web reply is ready in the next frame; in Unity the frame never waits
                // for a request.
                try { t.Wait(TimeSpan.FromSeconds(60)); } catch (AggregateException) { }
            }
            while (s_MainThread.TryDequeue(out var action)) action();
        }

        /// <summary>Work that another thread hands to the frame loop (a finished web request).</summary>
        internal static void RunOnMainThread(Action action) { s_MainThread.Enqueue(action); }
    }
}
