// Stand-in for the Unity engine (UnityEngine.Events, CoreModule): UnityEvent and UnityAction with runtime listeners, and
// the persistent calls that a scene wires (a method on a target, without an argument, with the one the call gives or
// with the event's own; given in a scene's data, SceneValues).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] PersistentCall[] m_PersistentCalls;

        public int GetPersistentEventCount() => m_PersistentCalls?.Length ?? 0;

        /// <summary>The persistent calls run before the listeners added at run time, as in Unity; a dynamic call
        /// (mode 0) gets the event's argument.</summary>
        protected void InvokePersistent(object eventArgument = null)
        {
            foreach (var call in m_PersistentCalls ?? new PersistentCall[0])
            {
                var target = call.m_Target is GameObject go ? go.GetComponent(EngineSerialization.FindType(call.m_TargetAssemblyTypeName)) : call.m_Target;
                var argument = call.m_Mode == 0 ? eventArgument : call.Argument;
                (target as MonoBehaviour)?.InvokeByName(call.m_MethodName, argument);
            }
        }
    }

    /// <summary>A call wired in the inspector: the target (a GameObject: its script of that type), the method's name and
    /// the argument its mode names (0 the event's, 3 int, 4 float, 5 string, 6 bool; else none).</summary>
    [Serializable]
    class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_TargetAssemblyTypeName;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal int m_Mode;
        [SerializeField] internal ArgumentCache m_Arguments;

        internal object Argument => m_Arguments == null ? null
            : m_Mode == 3 ? m_Arguments.m_IntArgument : m_Mode == 4 ? m_Arguments.m_FloatArgument
            : m_Mode == 5 ? m_Arguments.m_StringArgument : m_Mode == 6 ? (object)m_Arguments.m_BoolArgument : null;
    }

    [Serializable]
    class ArgumentCache
    {
        [SerializeField] internal int m_IntArgument;
        [SerializeField] internal float m_FloatArgument;
        [SerializeField] internal string m_StringArgument;
        [SerializeField] internal bool m_BoolArgument;
    }

    [Serializable]
    public abstract class UnityEventBase<TAction> : UnityEventBase where TAction : Delegate
    {
        [NonSerialized] readonly List<TAction> m_Listeners = new List<TAction>();
        public void AddListener(TAction call) { m_Listeners.Add(call); }
        public void RemoveListener(TAction call) { m_Listeners.Remove(call); }
        public void RemoveAllListeners() { m_Listeners.Clear(); }
        /// <summary>The listeners at the time of the call; one added or removed during it takes effect afterwards.</summary>
        protected TAction[] Listeners => m_Listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { InvokePersistent(); foreach (var l in Listeners) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 a) { InvokePersistent(a); foreach (var l in Listeners) l(a); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 a, T1 b) { InvokePersistent(); foreach (var l in Listeners) l(a, b); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>>
    {
        public void Invoke(T0 a, T1 b, T2 c) { InvokePersistent(); foreach (var l in Listeners) l(a, b, c); }
    }
}
