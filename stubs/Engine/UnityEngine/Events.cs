// Stand-in for the Unity engine (UnityEngine.Events, CoreModule): UnityEvent and UnityAction with runtime listeners, and
// the persistent calls that a scene wires (a method without arguments on a target; given in a scene's data, SceneValues).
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

        /// <summary>The persistent calls run before the listeners added at run time, as in Unity.</summary>
        protected void InvokePersistent()
        {
            foreach (var call in m_PersistentCalls ?? new PersistentCall[0])
            {
                var target = call.m_Target is GameObject go ? go.GetComponent(EngineSerialization.FindType(call.m_TargetAssemblyTypeName)) : call.m_Target;
                (target as MonoBehaviour)?.InvokeByName(call.m_MethodName, null);
            }
        }
    }

    /// <summary>A call wired in the inspector: the target (a GameObject: its script of that type) and the method's name.</summary>
    [Serializable]
    class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_TargetAssemblyTypeName;
        [SerializeField] internal string m_MethodName;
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
        public void Invoke(T0 a) { InvokePersistent(); foreach (var l in Listeners) l(a); }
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
