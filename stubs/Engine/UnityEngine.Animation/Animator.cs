// Stand-in for the Unity engine's Animator (UnityEngine, AnimationModule): remembers its parameters, plays nothing, and
// walks the state graph of its controller so that StateMachineBehaviours see their states entered and exited and the
// animation events of a state's clip reach the scripts on its GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();

        // The controller's states with this animator's own copies of their behaviours, as Unity gives each animator.
        List<KeyValuePair<RuntimeAnimatorController.State, StateMachineBehaviour[]>> m_States;
        RuntimeAnimatorController.State m_Current;
        StateMachineBehaviour[] m_CurrentBehaviours;
        int m_CurrentHash;
        float m_CurrentTime;
        bool m_Entered;
        int? m_PendingPlay;
        float m_PendingTime;

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                if (ReferenceEquals(m_Controller, value)) return;
                m_Controller = value;
                m_States = null;
                Rebind();
            }
        }

        /// <summary>
        /// This stub hashes names with 32-bit FNV-1a, not the hash Unity's StringToHash uses, so
        /// its ids do not match ids made by the real engine; ids made and read within this stub
        /// agree.
        /// </summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (var c in name ?? "") hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        // ---- parameters ----
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        /// <summary>
        /// Unlike Unity, which warns when a parameter the controller lacks is set or read, this
        /// stub keeps any id without a check, and triggers, bools, ints and floats sit in separate
        /// tables.
        /// </summary>
        public void SetTrigger(int id) { m_Triggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Triggers.Remove(id); }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Bools.TryGetValue(id, out var v) && v;
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_Ints.TryGetValue(id, out var v) ? v : 0;
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out var v) ? v : 0f;

        // ---- states ----
        public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        /// <summary>
        /// The layer argument is ignored, and an infinite normalizedTime starts the state from 0.
        /// In Unity the default of negative infinity keeps a state that is already playing at its
        /// current time; the overloads here pass 0, so they always restart the state.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_PendingPlay = stateNameHash;
            m_PendingTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        /// <summary>
        /// layerIndex is ignored because this stub models only the base layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => StateInfo(m_Current, m_CurrentHash, m_CurrentTime);

        /// <summary>Puts the animator back to the start: parameters cleared, no state entered until its next update.</summary>
        public void Rebind()
        {
            m_Floats.Clear(); m_Ints.Clear(); m_Bools.Clear(); m_Triggers.Clear();
            m_Current = null;
            m_CurrentBehaviours = null;
            m_CurrentHash = 0;
            m_CurrentTime = 0;
            m_Entered = false;
            m_PendingPlay = null;
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour => GetBehaviours<T>().FirstOrDefault();
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
            => States().SelectMany(s => s.Value).OfType<T>().ToArray();

        /// <summary>Advances the animator by deltaTime at once, as Unity's Animator.Update does.</summary>
        public void Update(float deltaTime) { Step(deltaTime); }

        // The frame loop's update (a message method of this component).
        void Update() { Step(Time.deltaTime); }

        // As in Unity, a disabled animator starts over from its default state with cleared parameters when enabled again.
        void OnDisable() { Rebind(); }

        // One step of the plain rule: the default state is entered first; a state asked for by Play is entered (the
        // one before it exited); the current state's time runs on; then at most one transition whose conditions
        // hold (and whose exit time is reached) is taken, using up its triggers.
        void Step(float deltaTime)
        {
            if (m_PendingPlay.HasValue)
            {
                var hash = m_PendingPlay.Value;
                m_PendingPlay = null;
                Enter(States().FirstOrDefault(s => s.Key.Hash == hash), hash, m_PendingTime * LengthOf(FindState(hash)));
            }
            else if (!m_Entered && States().Count > 0)
            {
                var first = States()[0];
                Enter(first, first.Key.Hash, 0f);
            }
            var before = m_CurrentTime;
            m_CurrentTime += deltaTime * speed * (m_Current != null ? m_Current.speed : 1f);
            if (FireEvents(before)) return;
            if (m_Controller == null || m_Controller.transitions == null || !m_Entered) return;

            var normalized = m_CurrentTime / LengthOf(m_Current);
            var anyFirst = m_Controller.transitions.Where(t => string.IsNullOrEmpty(t.from))
                .Concat(m_Controller.transitions.Where(t => !string.IsNullOrEmpty(t.from)));
            foreach (var t in anyFirst)
            {
                bool fromAny = string.IsNullOrEmpty(t.from);
                if (fromAny ? StringToHash(t.to) == m_CurrentHash : StringToHash(t.from) != m_CurrentHash) continue;
                if (t.hasExitTime && normalized < t.exitTime) continue;
                if (!(t.conditions ?? new RuntimeAnimatorController.Condition[0]).All(Holds)) continue;
                foreach (var c in t.conditions ?? new RuntimeAnimatorController.Condition[0]) m_Triggers.Remove(StringToHash(c.parameter));
                var target = States().FirstOrDefault(s => s.Key.name == t.to);
                // The transition is instant: the old state's OnStateExit and the new one's
                // OnStateEnter run in the same step. Unity instead blends over the transition's
                // duration and calls OnStateExit when the blend ends.
                Enter(target, StringToHash(t.to), 0f);
                return;
            }
        }

        // The clip's animation events passed in this step call the method of that name on the scripts of this GameObject
        // (with the event's string); true when one of them left the state or disabled the animator.
        bool FireEvents(float before)
        {
            var state = m_Current;
            foreach (var e in state?.events ?? new AnimationEvent[0])
            {
                if (e.time < before || e.time >= m_CurrentTime) continue;
                gameObject.SendMessage(e.functionName, e.stringParameter);
                if (m_Current != state || !isActiveAndEnabled) return true;
            }
            return false;
        }

        bool Holds(RuntimeAnimatorController.Condition c)
        {
            var id = StringToHash(c.parameter);
            switch (c.mode)
            {
                case "If": return m_Triggers.Contains(id) || GetBool(id);
                case "IfNot": return !GetBool(id);
                case "Greater": return (m_Ints.ContainsKey(id) ? GetInteger(id) : GetFloat(id)) > c.threshold;
                case "Less": return (m_Ints.ContainsKey(id) ? GetInteger(id) : GetFloat(id)) < c.threshold;
                case "Equals": return GetInteger(id) == (int)c.threshold;
                case "NotEqual": return GetInteger(id) != (int)c.threshold;
                default: return false;
            }
        }

        void Enter(KeyValuePair<RuntimeAnimatorController.State, StateMachineBehaviour[]> state, int hash, float time)
        {
            if (m_Entered && m_CurrentBehaviours != null)
            {
                var left = StateInfo(m_Current, m_CurrentHash, m_CurrentTime);
                foreach (var b in m_CurrentBehaviours) Callback(() => b.OnStateExit(this, left, 0));
            }
            m_Entered = true;
            m_Current = state.Key;
            m_CurrentBehaviours = state.Value;
            m_CurrentHash = hash;
            m_CurrentTime = time;
            if (m_CurrentBehaviours == null) return;
            var info = StateInfo(m_Current, m_CurrentHash, m_CurrentTime);
            foreach (var b in m_CurrentBehaviours) Callback(() => b.OnStateEnter(this, info, 0));
        }

        static void Callback(Action call)
        {
            try { call(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        List<KeyValuePair<RuntimeAnimatorController.State, StateMachineBehaviour[]>> States()
        {
            if (m_States == null)
                m_States = (m_Controller?.states ?? new RuntimeAnimatorController.State[0])
                    .Select(s => new KeyValuePair<RuntimeAnimatorController.State, StateMachineBehaviour[]>(s,
                        (s.behaviours ?? new StateMachineBehaviour[0]).Where(b => b != null).Select(b => Instantiate(b)).ToArray()))
                    .ToList();
            return m_States;
        }

        RuntimeAnimatorController.State FindState(int hash) => States().Select(s => s.Key).FirstOrDefault(s => s.Hash == hash);

        static float LengthOf(RuntimeAnimatorController.State state) => state != null && state.length > 0 ? state.length : AnimationClip.BlankLength;

        static AnimatorStateInfo StateInfo(RuntimeAnimatorController.State state, int hash, float time)
        {
            var length = LengthOf(state);
            return new AnimatorStateInfo(hash, state?.name, length, time / length, state != null ? state.speed : 1f);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly int m_Hash;
        readonly string m_Name;
        readonly float m_Length, m_NormalizedTime, m_Speed;

        internal AnimatorStateInfo(int hash, string name, float length, float normalizedTime, float speed)
        {
            m_Hash = hash; m_Name = name; m_Length = length; m_NormalizedTime = normalizedTime; m_Speed = speed;
        }

        public int shortNameHash => m_Hash;
        public int fullPathHash => m_Name != null ? Animator.StringToHash("Base Layer." + m_Name) : m_Hash;
        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public float speed => m_Speed;
        public bool IsName(string name) => Animator.StringToHash(name) == m_Hash || Animator.StringToHash(name) == fullPathHash;
    }

    /// <summary>
    /// Only OnStateEnter and OnStateExit exist here; Unity's OnStateUpdate, OnStateMove, OnStateIK
    /// and the state-machine callbacks are absent.
    /// </summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
