// Stand-in for the Unity engine (UnityEngine, CoreModule): ScriptableObject, with Awake/OnEnable on creation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Instances stay in s_Live until destroyed; CreateQuiet defers Awake and OnEnable to a later
    /// Awaken, which CreateInstance calls immediately, as Unity does.
    /// </summary>
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> s_Live = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string className) => CreateInstance(EngineSerialization.FindType(className));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = CreateQuiet(type);
            so.Awaken();
            return so;
        }

        /// <summary>An instance whose Awake and OnEnable wait until its fields are loaded (an asset).</summary>
        internal static ScriptableObject CreateQuiet(Type type)
        {
            var so = (ScriptableObject)EngineSerialization.CreateInstance(type);
            s_Live.Add(so);
            return so;
        }

        internal void Awaken()
        {
            EngineLoop.Call(this, "Awake");
            EngineLoop.Call(this, "OnEnable");
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            EngineLoop.Call(this, "OnDisable");
            EngineLoop.Call(this, "OnDestroy");
            s_Live.Remove(this);
            base.DestroyNow();
        }
    }
}
