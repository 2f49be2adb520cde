// Stand-in for the Unity engine (UnityEngine, CoreModule): Component, Behaviour and MonoBehaviour with the lifecycle
// (Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => gameObject.GetComponents(results);
        public Component[] GetComponents(Type type) => gameObject.GetComponents(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => gameObject.GetComponentsInChildren(results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObject.GetComponentsInChildren(includeInactive, results);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => gameObject.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>() => gameObject.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => gameObject.GetComponentsInParent<T>(includeInactive);
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.BroadcastMessage(methodName, value, options);

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            // This stub turns destroying a Transform into destroying its whole GameObject. Unity
            // refuses to destroy a Transform and logs an error instead.
            if (this is Transform) { gameObject.DestroyNow(); return; }
            gameObject?.RemoveComponent(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool m_Awoken, m_OnEnableCalled, m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy || !m_Awoken) return;
                if (value && !m_OnEnableCalled) { m_OnEnableCalled = true; EngineLoop.Call(this, "OnEnable"); }
                else if (!value && m_OnEnableCalled) { m_OnEnableCalled = false; EngineLoop.Call(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
        internal void SetEnabledQuiet(bool value) { m_Enabled = value; }

        internal void OnBecameActive()
        {
            if (m_Destroyed) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                EngineLoop.Register(this);
                EngineLoop.Call(this, "Awake");
            }
            if (m_Enabled && !m_OnEnableCalled && !m_Destroyed && gameObject.activeInHierarchy)
            {
                m_OnEnableCalled = true;
                EngineLoop.Call(this, "OnEnable");
            }
        }

        internal void OnBecameInactive()
        {
            if (m_OnEnableCalled)
            {
                m_OnEnableCalled = false;
                EngineLoop.Call(this, "OnDisable");
            }
            (this as MonoBehaviour)?.StopAllCoroutines();
        }

        internal void OnDestroyed(bool wasActive)
        {
            if (m_Destroyed) return;
            if (m_OnEnableCalled) { m_OnEnableCalled = false; EngineLoop.Call(this, "OnDisable"); }
            (this as MonoBehaviour)?.StopAllCoroutines();
            if (m_Awoken) EngineLoop.Call(this, "OnDestroy");
            m_Destroyed = true;
            EngineLoop.Unregister(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = InvokeByName(methodName, value) as IEnumerator;
            if (routine == null) return null;
            // This overload returns null silently here when the object is inactive. Unity logs the
            // same "couldn't be started" error for it as for the IEnumerator overload.
            if (gameObject == null || !gameObject.activeInHierarchy) return null;
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutine(this, routine); }
        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutine(this, methodName); }
        public void StopAllCoroutines() { EngineLoop.StopAllCoroutines(this); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (!isActiveAndEnabled && !(gameObject != null && gameObject.activeInHierarchy)) return;
            // Invokes run here as coroutines named "Invoke:" plus the method name, so
            // StopAllCoroutines, and deactivating the object, also cancel them. In Unity,
            // StopAllCoroutines leaves pending Invoke calls alone, and only CancelInvoke stops
            // them.
            EngineLoop.StartCoroutine(this, InvokeRoutine(methodName, time, repeatRate), "Invoke:" + methodName);
        }
        IEnumerator InvokeRoutine(string methodName, float time, float repeatRate)
        {
            if (time > 0) yield return new WaitForSeconds(time);
            else yield return null;
            do
            {
                InvokeByName(methodName, null);
                if (repeatRate < 0) yield break;
                yield return new WaitForSeconds(repeatRate);
            } while (true);
        }
        public void CancelInvoke() { EngineLoop.StopCoroutinesWhere(this, n => n != null && n.StartsWith("Invoke:")); }
        public void CancelInvoke(string methodName) { EngineLoop.StopCoroutinesWhere(this, n => n == "Invoke:" + methodName); }
        public bool IsInvoking() => EngineLoop.HasCoroutine(this, n => n != null && n.StartsWith("Invoke:"));
        public bool IsInvoking(string methodName) => EngineLoop.HasCoroutine(this, n => n == "Invoke:" + methodName);

        internal object InvokeByName(string methodName, object value)
        {
            for (var t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                if (m == null) continue;
                var args = m.GetParameters().Length == 1 ? new[] { value } : new object[0];
                try { return m.Invoke(this, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            }
            return null;
        }

        public static void print(object message) { Debug.Log(message); }
    }
}
