// Stand-in for the Unity engine: Animator (keeps parameters, triggers and current state; plays the
// events of its controller's clips, their objects' active curves and their scripts' field curves;
// runs its states' behaviours), StateMachineBehaviour, AnimatorStateInfo, legacy Animation
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

    public struct AnimatorStateInfo
    {
        internal string m_name;
        internal float m_time, m_length, m_speed;
        public bool IsName(string name) => name != null && (name == m_name || name == "Base Layer." + m_name);
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Nothing is drawn: the animator keeps its parameters, pending triggers and the state
    /// last played, whose time advances with the frames; a state with a clip fires the clip's
    /// events (see Play).</summary>
    public class Animator : Behaviour, ITicking
    {
        [NonSerialized] readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
        [NonSerialized] readonly Dictionary<int, string> m_names = new Dictionary<int, string>();
        [NonSerialized] readonly HashSet<int> m_triggers = new HashSet<int>();
        [NonSerialized] readonly List<StateMachineBehaviour> m_behaviours = new List<StateMachineBehaviour>();
        [NonSerialized] string m_state = "";
        [NonSerialized] float m_stateTime;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        /// <summary>
        /// A disabled animator (its object deactivated, e.g. a pooled object put away) starts again
        /// from its entry state, unless it keeps its state.
        /// </summary>
        internal override void OnEngineDisable() { if (!keepAnimatorControllerStateOnDisable) { Rebind(); m_plays++; } }
        public bool isInitialized => runtimeAnimatorController != null && isActiveAndEnabled;

        // FNV-1a: a stable hash per name (Unity uses its own; callers only compare hashes made
        // here).
        public static int StringToHash(string name) { unchecked { uint h = 2166136261; foreach (var c in name ?? "") { h ^= c; h *= 16777619; } return (int)h; } }
        int Key(string name) { int h = StringToHash(name); m_names[h] = name; return h; }
        T Get<T>(int hash) { Bind(); return m_params.TryGetValue(hash, out var v) && v is T t ? t : default; }
        [NonSerialized] RuntimeAnimatorController m_bound;
        [NonSerialized] readonly Dictionary<StateMachineBehaviour, string> m_stateOf = new Dictionary<StateMachineBehaviour, string>();
        // When the animator first plays a controller: its own copies of the controller's state
        // behaviours, and the parameters' defaults (a parameter not set yet has its default value).
        void Bind()
        {
            var c = runtimeAnimatorController;
            if (c == null || ReferenceEquals(c, m_bound)) return;
            m_bound = c;
            foreach (var pair in c.m_stateBehaviours)
            {
                var b = Instantiate(pair.Value);
                m_behaviours.Add(b);
                m_stateOf[b] = pair.Key;
            }
            foreach (var d in c.m_defaults) if (!m_params.ContainsKey(StringToHash(d.Key))) m_params[Key(d.Key)] = d.Value;
        }

        public void SetFloat(string name, float value) => m_params[Key(name)] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public void SetInteger(string name, int value) => m_params[Key(name)] = value;
        // A bool set to a new value also fires the transition named after the change
        // ("Visible=true"), as a condition on it leads on.
        public void SetBool(string name, bool value)
        {
            if (GetBool(name) != value) { m_triggers.Remove(StringToHash(name + "=" + !value)); m_triggers.Add(Key(name + "=" + value)); }
            m_params[Key(name)] = value;
        }
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public void SetTrigger(string name) => m_triggers.Add(Key(name));
        public void ResetTrigger(string name) => m_triggers.Remove(StringToHash(name));
        /// <summary>
        /// Whether SetTrigger was called for it and it was not reset since (no transition consumes
        /// triggers here).
        /// </summary>
        public bool IsTriggerSet(string name) => m_triggers.Contains(StringToHash(name));

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        /// <summary>The previous state exits, the new one enters. A state's behaviours are the ones
        /// named after it ("Popup_Enter" has PopupEnterState). A state plays the controller's clip
        /// of its name, if it has one: the clip's events fire as the frames pass their time and the
        /// state ends with the clip (a looping clip starts over). A state without a clip ends on
        /// the animator's next frame.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            int plays = m_plays;
            ExitState();
            // A state the exit of the last one played wins.
            if (plays != m_plays) return;
            m_state = stateName ?? ""; m_inState = true; m_plays++;
            m_clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == m_state);
            m_stateTime = normalizedTime >= 0f ? normalizedTime * StateLength : 0f;
            m_eventsUpTo = m_stateTime > 0f ? m_stateTime : -1f;
            foreach (var b in StateBehaviours()) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }
        [NonSerialized] bool m_inState;
        [NonSerialized] AnimationClip m_clip;
        [NonSerialized] float m_eventsUpTo;
        [NonSerialized] int m_plays;
        float StateLength => m_clip != null && m_clip.length > 0f ? m_clip.length : 1f;

        /// <summary>Calls the clip's events whose time the state passed since the last call, on
        /// every behaviour of this object that has the function, with the parameter its signature
        /// asks for. An event that plays another state ends this round.</summary>
        void FireEvents()
        {
            int play = m_plays;
            float from = m_eventsUpTo, to = m_stateTime;
            m_eventsUpTo = to;
            foreach (var e in m_clip.m_events.Where(e => e.time > from && e.time <= to).OrderBy(e => e.time).ToArray())
            {
                foreach (var mb in GetComponents<MonoBehaviour>())
                {
                    if (!mb) continue;
                    var m = Messages.Find(mb.GetType(), e.functionName, 1) ?? Messages.Find(mb.GetType(), e.functionName, 0);
                    if (m == null) continue;
                    object[] args = null;
                    if (m.GetParameters().Length == 1)
                    {
                        var pt = m.GetParameters()[0].ParameterType;
                        object arg = e.objectReferenceParameter;
                        if (pt == typeof(int)) arg = e.intParameter;
                        else if (pt == typeof(float)) arg = e.floatParameter;
                        else if (pt == typeof(string)) arg = e.stringParameter;
                        else if (pt == typeof(AnimationEvent)) arg = e;
                        args = new[] { arg };
                    }
                    try { m.Invoke(mb, args); }
                    catch (System.Reflection.TargetInvocationException x) { Debug.LogException(x.InnerException ?? x); }
                }
                if (play != m_plays) return;
            }
        }
        List<StateMachineBehaviour> StateBehaviours()
        {
            Bind();
            var n = m_state.Replace("_", "") + "State";
            // The controller's behaviour of this state is made the first time the state is entered.
            var type = runtimeAnimatorController?.m_behaviours.FirstOrDefault(t => t.Name == n);
            if (type != null && !m_behaviours.Any(b => b.GetType() == type && !m_stateOf.ContainsKey(b))) m_behaviours.Add(ScriptableObject.CreateInstance(type) as StateMachineBehaviour);
            return m_behaviours.Where(b => m_stateOf.TryGetValue(b, out var s) ? s == m_state : b.GetType().Name == n).ToList();
        }
        void ExitState() { if (!m_inState) return; m_inState = false; foreach (var b in StateBehaviours()) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_name = m_state, m_time = m_stateTime, m_length = StateLength, m_speed = speed };
        public void Update(float deltaTime) => m_stateTime += deltaTime * speed;
        public void Rebind()
        {
            m_params.Clear(); m_triggers.Clear(); m_state = ""; m_entered = false; m_stateTime = 0f; m_clip = null;
            if (m_bound != null) foreach (var d in m_bound.m_defaults) m_params[Key(d.Key)] = d.Value;
        }
        [NonSerialized] bool m_entered;
        // The controller's state machine: its entry state at the first frame, then the state of a
        // trigger set (which it consumes).
        void Transition()
        {
            var c = runtimeAnimatorController;
            if (c == null) return;
            if (!m_entered) { m_entered = true; if (c.m_entry != null && m_state == "") Play(c.m_entry); }
            foreach (var pair in c.m_triggerStates)
                if (m_triggers.Remove(StringToHash(pair.Key))) { Play(pair.Value); return; }
        }
        void ITicking.Tick()
        {
            Transition();
            Update(Time.deltaTime);
            int play = m_plays;
            if (m_inState) foreach (var b in StateBehaviours()) if (play == m_plays) b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
            if (play != m_plays) return;
            if (m_clip == null || !m_inState) { ExitState(); return; }
            foreach (var c in m_clip.m_curves)
            {
                var target = c.Path == "" ? transform : transform.Find(c.Path);
                if (c.Type == typeof(GameObject) && c.Property == "m_IsActive") target?.gameObject.SetActive(c.Curve.Evaluate(m_stateTime) >= 0.5f);
                else if (target != null && typeof(MonoBehaviour).IsAssignableFrom(c.Type) && target.GetComponent(c.Type) is Component b) SetField(b, c.Property, c.Curve.Evaluate(m_stateTime));
            }
            FireEvents();
            if (play != m_plays || m_stateTime < m_clip.length) return;
            if (m_clip.isLooping && m_clip.length > 0f) { m_stateTime %= m_clip.length; m_eventsUpTo = -1f; }
            else if (runtimeAnimatorController.m_nextStates.TryGetValue(m_state, out var next)) Play(next);
            else ExitState();
        }

        /// <summary>
        /// A script's field the clip animates, by its path ("color.a": the field a of color).
        /// </summary>
        static void SetField(object target, string property, float value)
        {
            var dot = property.IndexOf('.');
            var field = target.GetType().GetField(dot < 0 ? property : property.Substring(0, dot), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (field == null) return;
            if (dot < 0) { field.SetValue(target, value); return; }
            var inner = field.GetValue(target);
            SetField(inner, property.Substring(dot + 1), value);
            field.SetValue(target, inner);
        }

        // One instance per behaviour type and animator, made on first request.
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            Bind();
            foreach (var b in m_behaviours) if (b is T t && b.GetType() == typeof(T)) return t;
            if (typeof(T).IsAbstract) return m_behaviours.OfType<T>().FirstOrDefault();
            var n = ScriptableObject.CreateInstance<T>();
            m_behaviours.Add(n);
            return n;
        }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour { Bind(); if (!typeof(T).IsAbstract && !m_behaviours.OfType<T>().Any()) GetBehaviour<T>(); return m_behaviours.OfType<T>().ToArray(); }
    }
}
