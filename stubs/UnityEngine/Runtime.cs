// Stand-in for the Unity engine: the frame loop (EngineLoop), Time, script messages, lifecycle,
// coroutines, Invoke and Destroy
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameTime { get; set; } = 1f / 60f;
        public static bool QuitRequested { get; internal set; }
        internal static bool s_inFrame;

        public static void Frame()
        {
            if (s_inFrame) throw new InvalidOperationException("EngineLoop.Frame() called from inside a frame");
            s_inFrame = true;
            try { Runtime.RunFrame(); }
            finally { s_inFrame = false; }
        }
        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
        public static void RunSeconds(float seconds) { double end = Time.s_unscaled + seconds - 1e-6; while (Time.s_unscaled < end) Frame(); }
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f)
        {
            double end = Time.s_unscaled + maxSeconds - 1e-6;
            while (true) { if (condition()) return true; if (Time.s_unscaled >= end) return false; Frame(); }
        }
        public static void RegisterScene(string name, Action build) => Scenes.Register(name, build);
        public static void Reset(string persistentDataPath = null)
        {
            if (s_inFrame) throw new InvalidOperationException("EngineLoop.Reset() called from inside a frame");
            Runtime.ResetAll();
            Application.SetDataPath(persistentDataPath);
            PlayerPrefs.Reload();
        }
        public static GameObject CreatePrefab(string name, params Type[] components) => Assets.CreatePrefab(name, false, components);
        /// <summary>
        /// Fills a prefab asset's placeholders now (otherwise its first Instantiate does).
        /// </summary>
        public static void FillPlaceholders(GameObject prefab) { if (prefab.IsPrefabAsset) Placeholders.FillTree(prefab); }
        /// <summary>
        /// The content of the prefab file at a Resources path (without extension): Resources.Load
        /// gives what build makes (once per Reset) instead of a blank placeholder.
        /// </summary>
        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build) => Resources.s_content[resourcesPath] = build;
        /// <summary>
        /// The content of another asset file at a Resources path (e.g. an animator controller):
        /// Resources.Load gives what build makes (once per Reset) instead of a blank asset.
        /// </summary>
        public static void RegisterAsset(string resourcesPath, Func<Object> build) => Resources.s_assets[resourcesPath] = build;
        /// <summary>
        /// An animator controller asset holding these clips; an Animator's state plays the clip of
        /// its name.
        /// </summary>
        public static RuntimeAnimatorController CreateAnimatorController(params AnimationClip[] clips)
        {
            var controller = new RuntimeAnimatorController();
            controller.m_clips.AddRange(clips);
            return controller;
        }
        /// <summary>The same with a state machine: the animator enters entryState (if any) when it
        /// starts, a trigger set on it moves it to its state (triggerStates), and a state whose
        /// clip ended goes on to the next one (nextStates).</summary>
        public static RuntimeAnimatorController CreateAnimatorController(string entryState, IDictionary<string, string> triggerStates, IDictionary<string, string> nextStates, params AnimationClip[] clips)
        {
            var controller = CreateAnimatorController(clips);
            controller.m_entry = entryState;
            foreach (var pair in triggerStates ?? new Dictionary<string, string>()) controller.m_triggerStates[pair.Key] = pair.Value;
            foreach (var pair in nextStates ?? new Dictionary<string, string>()) controller.m_nextStates[pair.Key] = pair.Value;
            return controller;
        }
        /// <summary>Gives the controller's parameters default values (a parameter not set reads its
        /// default) and puts state machine behaviours on its states: an animator in a state calls
        /// the behaviour named after it ("Walk" has WalkState) on entry, each frame and on
        /// exit.</summary>
        public static RuntimeAnimatorController SetStateMachine(RuntimeAnimatorController controller, IDictionary<string, object> defaults, params Type[] behaviours)
        {
            foreach (var pair in defaults ?? new Dictionary<string, object>()) controller.m_defaults[pair.Key] = pair.Value;
            controller.m_behaviours.AddRange(behaviours);
            return controller;
        }
        /// <summary>Gives a state of the controller a behaviour, its fields set as the controller
        /// asset holds them (each animator playing the controller gets its own copy).</summary>
        public static void AddStateBehaviour(RuntimeAnimatorController controller, string state, StateMachineBehaviour behaviour) =>
            controller.m_stateBehaviours.Add(new KeyValuePair<string, StateMachineBehaviour>(state, behaviour));
        public static T CreateAsset<T>(Action<T> setFields = null) where T : ScriptableObject
            => (T)Assets.CreateScriptable(typeof(T), so => setFields?.Invoke((T)so), true);
        public static void Click(GameObject target) => Pointer.Click(target);
        /// <summary>
        /// Mouse button pressed (0 left, 1 right) over a scene object: OnMouseDown now, OnMouseOver
        /// and (while held) OnMouseDrag each frame; on a UI object, pointer enter and (left)
        /// pointer-down as well.
        /// </summary>
        public static void MouseDown(GameObject target, int button = 0) => Input.MouseDown(target, button);
        public static void MouseMove(Vector3 screenPosition) => Input.MouseMove(screenPosition);
        /// <summary>
        /// The pointer moves onto another object (pressed or not): OnMouseOver goes to it each
        /// frame; OnMouseDrag stays with the pressed one. UI objects get pointer exit and enter,
        /// and a UI object pressed gets its drag.
        /// </summary>
        public static void MouseOver(GameObject target) => Input.MouseOver(target);
        public static void MouseUp() => Input.MouseUp();
        /// <summary>
        /// Fingers on the screen at these points from the next frame on (Began, then Moved or
        /// Stationary as they are put elsewhere); no points lifts them (Ended for one frame).
        /// </summary>
        public static void Touch(params Vector2[] points) => Input.SetFingers(points);
        /// <summary>
        /// Whether the object's behaviours and those of its parents that run have had their Start
        /// (a shown object may not have yet).
        /// </summary>
        public static bool Started(GameObject go)
        {
            foreach (var b in go.GetComponentsInParent<MonoBehaviour>()) if (b.ActiveAndEnabled && !b.m_started) return false;
            return true;
        }
        /// <summary>
        /// Key held down for the next frame (GetKeyDown/GetKey true in it, GetKeyUp in the one
        /// after).
        /// </summary>
        public static void PressKey(KeyCode key) => Input.PressKey(key);
        /// <summary>
        /// Sends OnApplicationFocus(!paused) and OnApplicationPause(paused) to every behaviour, as
        /// a phone does when the app goes to the background.
        /// </summary>
        public static void Pause(bool paused)
        {
            Runtime.Broadcast(m => m.OnApplicationFocus, !paused); Application.RaiseFocus(!paused);
            Runtime.Broadcast(m => m.OnApplicationPause, paused);
        }
    }

    public static class Time
    {
        internal static double s_time, s_unscaled, s_fixedTime, s_levelLoad;
        internal static float s_delta, s_unscaledDelta;
        internal static int s_frame;
        internal static bool s_inFixed;
        static float s_scale = 1f;
        internal static void Reset() { s_time = s_unscaled = s_fixedTime = s_levelLoad = 0; s_delta = s_unscaledDelta = 0f; s_frame = 0; s_scale = 1f; s_inFixed = false; fixedDeltaTime = 0.02f; maximumDeltaTime = 1f / 3f; }
        public static float time => (float)(s_inFixed ? s_fixedTime : s_time);
        public static float deltaTime => s_inFixed ? fixedDeltaTime : s_delta;
        public static float unscaledTime => (float)s_unscaled;
        public static float unscaledDeltaTime => s_unscaledDelta;
        /// <summary>
        /// Unlike Unity, where realtimeSinceStartup is measured wall-clock time, this stub returns
        /// the simulated unscaled time, which only grows by EngineLoop.FrameTime on each
        /// EngineLoop.Frame call.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_unscaled;
        public static float timeSinceLevelLoad => (float)(s_time - s_levelLoad);
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount => s_frame;
        public static float timeScale { get => s_scale; set { if (value < 0f) { Debug.LogError("Time.timeScale must be positive or zero."); return; } s_scale = value; } }
    }

    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> s_cache = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_find = new Dictionary<(Type, string, int), MethodInfo>();
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationPause, OnApplicationFocus,
            OnMouseDown, OnMouseDrag, OnMouseUp, OnMouseUpAsButton, OnMouseEnter, OnMouseExit, OnMouseOver, OnValidate;

        public static Messages For(Type t)
        {
            lock (s_cache)
            {
                if (s_cache.TryGetValue(t, out var m)) return m;
                m = new Messages();
                foreach (var f in typeof(Messages).GetFields())
                    f.SetValue(m, Find(t, f.Name, f.Name == "OnApplicationPause" || f.Name == "OnApplicationFocus" ? 1 : 0));
                return s_cache[t] = m;
            }
        }
        // The most derived method of that name and parameter count, private and inherited ones too
        // (as Unity finds messages).
        public static MethodInfo Find(Type t, string name, int paramCount)
        {
            lock (s_find)
            {
                if (s_find.TryGetValue((t, name, paramCount), out var found)) return found;
                for (var k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject) && k != typeof(object); k = k.BaseType)
                {
                    foreach (var mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == paramCount && !mi.IsGenericMethodDefinition) { found = mi; break; }
                    if (found != null) break;
                }
                return s_find[(t, name, paramCount)] = found;
            }
        }
    }

    internal sealed class InvokeEntry
    {
        public MonoBehaviour owner; public string name; public MethodInfo method; public double at; public float repeat; public bool cancelled;
    }

    internal static class Runtime
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        internal static readonly List<Component> ticking = new List<Component>();

        internal static object Call(object target, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e, target as Object); return null; }
        }
        internal static void Guard(Action a, Object context = null) { try { a(); } catch (Exception e) { Debug.LogException(e, context); } }

        // ---------- frame ----------
        internal static void RunFrame()
        {
            float dt = EngineLoop.FrameTime;
            Time.s_frame++;
            Time.s_unscaledDelta = dt; Time.s_unscaled += dt;
            // Each frame lasts exactly EngineLoop.FrameTime here instead of the measured frame
            // time, and deltaTime is that value times timeScale with no cap. Unity clamps
            // deltaTime to maximumDeltaTime; this stub only uses maximumDeltaTime to limit the
            // FixedUpdate steps below. For example, a FrameTime of 0.5 gives a deltaTime of 0.5
            // here, where Unity would report about 0.333.
            Time.s_delta = dt * Time.timeScale; Time.s_time += Time.s_delta;
            Input.BeginFrame();
            Scenes.Advance();

            int n = behaviours.Count;
            for (int i = 0; i < n; i++) { var b = behaviours[i]; if (!b.m_started && !b.m_destroyed && b.ActiveAndEnabled) RunStart(b); }

            int steps = 0;
            // With the defaults of 0.02 and 1/3, a frame runs at most 16 fixed steps. The
            // following line then moves fixed time up to the frame time, so the steps that were
            // skipped are never made up.
            while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-6 && steps++ < Math.Max(1, (int)(Time.maximumDeltaTime / Time.fixedDeltaTime)))
            {
                Time.s_fixedTime += Time.fixedDeltaTime; Time.s_inFixed = true;
                try { n = behaviours.Count; for (int i = 0; i < n; i++) { var b = behaviours[i]; if (b.m_started && b.Msgs.FixedUpdate != null && b.ActiveAndEnabled) Call(b, b.Msgs.FixedUpdate); } }
                finally { Time.s_inFixed = false; }
            }
            if (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time) Time.s_fixedTime = Time.s_time;

            Input.SendDrag();
            n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var b = behaviours[i];
                if (b.m_destroyed || b.Msgs.Update == null || !b.ActiveAndEnabled) continue;
                if (!b.m_started) { RunStart(b); if (!b.ActiveAndEnabled) continue; }
                Call(b, b.Msgs.Update);
            }
            n = ticking.Count;
            for (int i = 0; i < n && i < ticking.Count; i++) { var c = ticking[i]; if (!c.m_destroyed && c.ActiveAndEnabled) Guard(() => ((ITicking)c).Tick(), c); }

            n = coroutines.Count;
            for (int i = 0; i < n; i++) { var co = coroutines[i]; if (!co.m_done && !co.m_endOfFrame && co.m_frame < Time.s_frame && Ready(co)) Step(co); }

            n = invokes.Count;
            for (int i = 0; i < n; i++)
            {
                var e = invokes[i];
                if (e.cancelled) continue;
                if (e.owner.m_destroyed) { e.cancelled = true; continue; }
                if (Time.s_time + 1e-6 < e.at) continue;
                if (e.repeat > 0f) e.at += e.repeat; else e.cancelled = true;
                Call(e.owner, e.method);
            }

            n = behaviours.Count;
            for (int i = 0; i < n; i++) { var b = behaviours[i]; if (b.m_started && !b.m_destroyed && b.Msgs.LateUpdate != null && b.ActiveAndEnabled) Call(b, b.Msgs.LateUpdate); }

            n = coroutines.Count;
            for (int i = 0; i < n; i++) { var co = coroutines[i]; if (!co.m_done && co.m_endOfFrame) Step(co); }

            ProcessDestroyQueue(false);
            behaviours.RemoveAll(b => b.m_destroyed);
            coroutines.RemoveAll(c => c.m_done);
            invokes.RemoveAll(e => e.cancelled);
            ticking.RemoveAll(c => c.m_destroyed || !c.m_enabledCalled);
        }

        static void RunStart(MonoBehaviour b)
        {
            b.m_started = true;
            var r = Call(b, b.Msgs.Start);
            if (r is IEnumerator e && !b.m_destroyed) StartCoroutine(b, e, "Start");
        }

        internal static void Broadcast(Func<Messages, MethodInfo> pick, params object[] args)
        {
            foreach (var b in behaviours.ToArray()) { var m = pick(b.Msgs); if (m != null && !b.m_destroyed) Call(b, m, args); }
        }

        // ---------- components and lifecycle ----------
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go is null || go.m_destroyed) throw new NullReferenceException("AddComponent on a destroyed GameObject");
            if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError($"AddComponent asking for invalid type {type}"); return null; }
            if (type == typeof(Transform)) return go.m_transform;
            if (type == typeof(RectTransform)) return EnsureRect(go);
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) { Debug.LogError($"Cannot add component of type '{type.Name}': it is abstract."); return null; }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req == null || go.Find(req) != null) continue;
                    if (req == typeof(RectTransform)) EnsureRect(go); else if (!req.IsAbstract && typeof(Component).IsAssignableFrom(req)) AddComponent(go, req);
                }
            if (NeedsRect(type)) EnsureRect(go);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, go); return null; }
            c.m_go = go;
            go.m_components.Add(c);
            c.OnEngineAdded();
            if (c is MonoBehaviour mb) Placeholders.BasicFill(mb);
            if (go.Live) Wake(c);
            else { var s = go.Root.m_scene; if (s != null && s.suspended) s.pending.Add(c); }
            return c;
        }

        static bool NeedsRect(Type t) => typeof(UIBehaviour).IsAssignableFrom(t) || t == typeof(Canvas) || t == typeof(CanvasGroup) || t == typeof(CanvasRenderer)
            || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine.UI", StringComparison.Ordinal));

        internal static RectTransform EnsureRect(GameObject go)
        {
            if (go.m_transform is RectTransform r) return r;
            var old = go.m_transform;
            var rt = new RectTransform { m_go = go, m_localPosition = old.m_localPosition, m_localRotation = old.m_localRotation, m_localScale = old.m_localScale, m_parent = old.m_parent };
            rt.m_awoken = old.m_awoken; rt.m_enabledCalled = old.m_enabledCalled;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            foreach (var ch in old.m_children) { ch.m_parent = rt; rt.m_children.Add(ch); }
            old.m_children.Clear();
            go.m_components[go.m_components.IndexOf(old)] = rt;
            go.m_transform = rt;
            old.m_destroyed = true;
            return rt;
        }

        internal static void Wake(Component c)
        {
            if (c.m_awoken || c.m_destroyed) return;
            c.m_awoken = true;
            if (c is MonoBehaviour mb)
            {
                if (c.m_go.m_content && !c.m_filled) Placeholders.Fill(mb);
                behaviours.Add(mb);
                Call(mb, mb.Msgs.Awake);
            }
            if (c.m_enabled && !c.m_destroyed && !c.m_enabledCalled && c.m_go.Live) Enable(c);
        }
        static void Enable(Component c)
        {
            c.m_enabledCalled = true;
            Guard(c.OnEngineEnable, c);
            if (c is ITicking && !ticking.Contains(c)) ticking.Add(c);
            if (c is MonoBehaviour mb) Call(mb, mb.Msgs.OnEnable);
        }
        static void Disable(Component c, bool stop)
        {
            if (c.m_enabledCalled)
            {
                c.m_enabledCalled = false;
                if (c is MonoBehaviour m) Call(m, m.Msgs.OnDisable);
                Guard(c.OnEngineDisable, c);
            }
            if (stop && c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
        }
        internal static void SetEnabled(Component c, bool value)
        {
            if (c.m_enabled == value) return;
            c.m_enabled = value;
            if (c.m_destroyed || !c.m_go.Live) return;
            if (!c.m_awoken) { if (value) Wake(c); return; }
            if (value) { if (!c.m_enabledCalled) Enable(c); } else Disable(c, false);
        }

        internal static void ActivationChanged(GameObject go, bool now) { if (now) Activate(go); else Deactivate(go); }
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (!go.Live) return;
                if (c.m_destroyed) continue;
                if (!c.m_awoken) Wake(c); else if (c.m_enabled && !c.m_enabledCalled) Enable(c);
            }
            foreach (var ch in go.m_transform.m_children.ToArray())
                if (!ch.m_go.m_destroyed && ch.m_go.m_activeSelf && ch.m_parent == go.m_transform && ch.m_go.Live) Activate(ch.m_go);
        }
        static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray()) if (!c.m_destroyed) Disable(c, true);
            foreach (var ch in go.m_transform.m_children.ToArray()) if (ch.m_go.m_activeSelf && !ch.m_go.m_destroyed) Deactivate(ch.m_go);
        }

        internal static void SetParent(Transform t, Transform p, bool stays)
        {
            if (t.m_destroyed || t.m_parent == p) return;
            if (p != null && p.IsChildOf(t)) { Debug.LogError("Cannot parent a transform under itself or one of its children."); return; }
            var go = t.m_go;
            bool was = go.Live;
            Vector3 wp = t.position, ws = t.lossyScale; Quaternion wr = t.rotation;
            var root = go.Root; var oldScene = root.m_scene; bool oldPrefab = root.m_prefab;
            if (t.m_parent != null) t.m_parent.m_children.Remove(t); else Scenes.RemoveRoot(go);
            t.m_parent = p;
            if (p != null) p.m_children.Add(t);
            else { go.m_prefab = oldPrefab; if (oldScene != null) Scenes.AddRoot(go, oldScene); }
            if (stays)
            {
                t.position = wp; t.rotation = wr;
                var ps = p != null ? p.lossyScale : Vector3.one;
                t.localScale = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
            }
            bool now = go.Live;
            if (was != now) ActivationChanged(go, now);
        }

        // ---------- destroy ----------
        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.m_destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            destroyQueue.Add((obj, Time.s_time + Math.Max(0f, t)));
        }
        internal static void ProcessDestroyQueue(bool all)
        {
            for (int round = 0; round < 16 && destroyQueue.Count > 0; round++)
            {
                var due = new List<Object>();
                for (int i = destroyQueue.Count - 1; i >= 0; i--)
                    if (all || destroyQueue[i].at <= Time.s_time + 1e-6) { due.Add(destroyQueue[i].obj); destroyQueue.RemoveAt(i); }
                if (due.Count == 0) return;
                due.Reverse();
                foreach (var o in due) DestroyNow(o);
            }
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_destroyed) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform t: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c:
                    Disable(c, true);
                    if (c is MonoBehaviour mb && mb.m_awoken) Call(mb, mb.Msgs.OnDestroy);
                    Guard(c.OnEngineDestroy, c);
                    if (c is MonoBehaviour m2) CancelInvoke(m2, null);
                    c.m_go.m_components.Remove(c); c.m_destroyed = true;
                    break;
                case ScriptableObject so: Assets.DestroyScriptable(so); break;
                default: obj.m_destroyed = true; break;
            }
        }
        static void DestroyGameObject(GameObject go)
        {
            if (go.m_dying) return;
            MarkDying(go.m_transform);
            if (go.Live) Deactivate(go);
            CallOnDestroy(go);
            var t = go.m_transform;
            if (t.m_parent != null) t.m_parent.m_children.Remove(t); else Scenes.RemoveRoot(go);
            MarkDestroyed(t);
        }
        static void MarkDying(Transform t) { t.m_go.m_dying = true; foreach (var ch in t.m_children) MarkDying(ch); }
        static void CallOnDestroy(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb) { StopCoroutines(mb, _ => true); CancelInvoke(mb, null); if (mb.m_awoken) Call(mb, mb.Msgs.OnDestroy); }
                Guard(c.OnEngineDestroy, c);
            }
            foreach (var ch in go.m_transform.m_children.ToArray()) CallOnDestroy(ch.m_go);
        }
        static void MarkDestroyed(Transform t)
        {
            foreach (var ch in t.m_children) MarkDestroyed(ch);
            foreach (var c in t.m_go.m_components) c.m_destroyed = true;
            t.m_go.m_destroyed = true;
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_destroyed || !owner.m_go.activeInHierarchy || owner.m_go.IsPrefabAsset)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!", owner);
                return null;
            }
            var co = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
            co.m_stack.Add(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        static bool Ready(Coroutine co) => co.m_wait switch
        {
            null => true,
            WaitForSeconds _ => Time.s_time + 1e-6 >= co.m_until,
            CustomYieldInstruction y => !KeepWaiting(co, y),
            AsyncOperation op => op.isDone,
            Coroutine c => c.m_done,
            _ => true,
        };
        static bool KeepWaiting(Coroutine co, CustomYieldInstruction y)
        {
            try { return y.keepWaiting; } catch (Exception e) { Debug.LogException(e, co.m_owner); Finish(co); return true; }
        }
        static void Step(Coroutine co)
        {
            co.m_wait = null; co.m_endOfFrame = false;
            for (int guard = 0; guard < 100000; guard++)
            {
                if (co.m_done) return;
                var top = co.m_stack[co.m_stack.Count - 1];
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.m_owner); Finish(co); return; }
                if (co.m_done) return;
                if (!moved) { co.m_stack.RemoveAt(co.m_stack.Count - 1); if (co.m_stack.Count == 0) { Finish(co); return; } continue; }
                var y = top.Current;
                // As in Unity, a yielded WaitUntil, WaitWhile … is first asked on the next frame,
                // even when it need not wait.
                if (y is CustomYieldInstruction cy) { co.m_wait = cy; break; }
                if (y is IEnumerator inner) { co.m_stack.Add(inner); continue; }
                if (y is Coroutine c && c.m_done) continue;
                if (y is WaitForEndOfFrame) co.m_endOfFrame = true;
                else if (y is WaitForSeconds w) co.m_until = Time.s_time + w.m_seconds;
                co.m_wait = y;
                break;
            }
            co.m_frame = Time.s_frame;
        }
        static void Finish(Coroutine co) { co.m_done = true; co.m_stack.Clear(); co.m_wait = null; }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines) if (!co.m_done && co.m_owner == (object)owner && which(co)) Finish(co);
        }

        // ---------- invoke ----------
        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            var m = Messages.Find(owner.GetType(), name, 0);
            if (m == null) { Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{name} couldn't be called."); return; }
            invokes.Add(new InvokeEntry { owner = owner, name = name, method = m, at = Time.s_time + Math.Max(0f, time), repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string name) { foreach (var e in invokes) if (e.owner == (object)owner && (name == null || e.name == name)) e.cancelled = true; }

        internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                var m = value != null ? Messages.Find(c.GetType(), name, 1) : null;
                m ??= Messages.Find(c.GetType(), name, 0);
                if (m == null) continue;
                any = true;
                Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {name} has no receiver!");
        }

        // ---------- reset ----------
        internal static void ResetAll()
        {
            Scenes.DestroyAll();
            ProcessDestroyQueue(true);
            Assets.Reset();
            destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); behaviours.Clear(); ticking.Clear();
            Input.Reset(); Pointer.Reset(); Screen.Reset(); Random.Reset(); Time.Reset(); Application.ResetEvents(); Camera.Reset(); UI.Selectable.ResetAll();
            Physics.gravity = new Vector3(0f, -9.81f, 0f); Physics.queriesHitTriggers = true; AudioListener.volume = 1f; AudioListener.pause = false;
            GUIUtility.systemCopyBuffer = ""; Cursor.s_texture = null; Cursor.visible = true; Assertions.Assert.raiseExceptions = true;
            EngineLoop.QuitRequested = false;
            EngineLoop.FrameTime = 1f / 60f;
            Scenes.Reset();
            Billing.BillingStore.Reset();
        }
    }

    internal interface ITicking { void Tick(); }
}
