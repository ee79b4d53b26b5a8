// Stand-in for DOTween: tweens, sequences, eases and the tween manager driven by the engine's
// frames
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad, InCubic, OutQuint, InBack, OutBack, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8 }
    public enum RotateMode { Fast }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }

    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// Something placed on a sequence's timeline: a tween or a callback.
    /// </summary>
    public abstract class ABSSequentiable
    {
        internal float sequencedPosition, sequencedEnd;
    }

    internal sealed class SequenceCallback : ABSSequentiable
    {
        internal TweenCallback callback;
    }

    public abstract class Tween : ABSSequentiable
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool isRelative, isSpeedBased, isSequenced;
        internal TweenCallback onUpdate, onComplete;
        internal bool active = true, isPlaying = true, isComplete, started, backwards;
        internal float elapsed;       // time played after start, over all loops
        internal int completedLoops;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>
        /// Reads the start values (first time the tween is reached).
        /// </summary>
        internal virtual void Startup() { }
        /// <summary>
        /// Applies the tween at time t (0..duration) of one loop.
        /// </summary>
        internal abstract void Render(float t, bool callbacks);
        internal virtual void OnLoopRestart() { }

        internal void EnsureStarted()
        {
            if (started) return;
            started = true;
            Startup();
        }

        /// <summary>Moves to time e (over all loops); returns true when this reaches the end.
        /// Without callbacks (Complete(false)) neither this tween's nor its children's callbacks
        /// run.</summary>
        internal bool Goto(float e, bool callbacks = true)
        {
            EnsureStarted();
            float full = duration <= 0f ? 0f : FullDuration;
            e = Mathf.Clamp(e, 0f, full);
            // The frames' float sum falls short by rounding (75 frames of 1/60 s make 1.2499995 s):
            // that close counts as the end, as it does for the engine clock (an Invoke of the same
            // time runs in that frame).
            if (full - e < 1e-4f) e = full;
            int loop; float pos;
            if (duration <= 0f) { loop = 0; pos = 0f; }
            else
            {
                loop = (int)Math.Floor(e / duration);
                pos = e - loop * duration;
                if (loops >= 0 && loop >= loops) { loop = loops - 1; pos = duration; }
            }
            while (completedLoops < loop)
            {
                RenderLoop(completedLoops, duration, callbacks);
                completedLoops++;
                if (loopType == LoopType.Restart) OnLoopRestart();
            }
            completedLoops = loop;
            RenderLoop(loop, pos, callbacks);
            elapsed = e;
            if (callbacks) DOTween.Invoke(onUpdate);
            bool reachedEnd = e >= full;
            if (reachedEnd && !isComplete && active)   // a callback may have killed it meanwhile
            {
                isComplete = true;
                if (callbacks) DOTween.Invoke(onComplete);
            }
            return reachedEnd;
        }

        private void RenderLoop(int loop, float pos, bool callbacks)
        {
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            Render(backwards ? duration - pos : pos, callbacks);
        }

        /// <summary>
        /// Back to the start of the first loop, values included, without callbacks.
        /// </summary>
        internal void Rewind()
        {
            if (!started) return;
            completedLoops = 0;
            OnLoopRestart();
            Render(0f, false);
            elapsed = 0f;
            isComplete = false;
        }

        /// <summary>
        /// Position in the current loop as 0..1, counting backwards on a Yoyo's return.
        /// </summary>
        internal float DirectionalPercentage()
        {
            if (duration <= 0f) return isComplete ? 1f : 0f;
            int loop = Math.Min((int)Math.Floor(elapsed / duration), loops < 0 ? int.MaxValue : loops - 1);
            float pct = Mathf.Clamp01((elapsed - loop * duration) / duration);
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - pct : pct;
        }

        internal static bool IsDestroyed(object target) => target is UnityEngine.Object o && o == null;
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { ease = DOTween.defaultEaseType; }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<ABSSequentiable> items = new List<ABSSequentiable>();
        internal float lastInsertTime;
        // sequence time already played in this loop (-1: loop not begun)
        private float lastT = -1f;

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(ABSSequentiable item, float at, float length)
        {
            item.sequencedPosition = at;
            item.sequencedEnd = at + length;
            items.Add(item);
            lastInsertTime = at;
            duration = Math.Max(duration, item.sequencedEnd);
        }

        internal override void Render(float t, bool callbacks)
        {
            if (duration > 0f && ease != Ease.Linear)
                t = Mathf.Clamp(EaseManager.Evaluate(ease, t / duration) * duration, 0f, duration);
            float prev = lastT;
            lastT = t;
            if (t >= prev)
            {
                for (int i = 0; i < items.Count && active; i++)
                {
                    var item = items[i];
                    if (item is SequenceCallback cb)
                    {
                        if (callbacks && prev < cb.sequencedPosition && cb.sequencedPosition <= t) DOTween.Invoke(cb.callback);
                    }
                    else if (t >= item.sequencedPosition && prev < item.sequencedEnd)
                        GotoChild((Tween)item, t, callbacks);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && active; i--)
                    if (items[i] is Tween child && child.started && t < child.sequencedEnd && prev > child.sequencedPosition)
                        GotoChild(child, t, callbacks);
            }
        }

        private static void GotoChild(Tween child, float t, bool callbacks)
        {
            if (!child.active || IsDestroyed(child.target)) return;
            child.Goto(t >= child.sequencedEnd ? float.MaxValue : t - child.sequencedPosition, callbacks);
        }

        /// <summary>
        /// A Restart loop begins again: children go back to their start, last first.
        /// </summary>
        internal override void OnLoopRestart()
        {
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i] is Tween child && child.active && !IsDestroyed(child.target)) child.Rewind();
            lastT = -1f;
        }

        internal void KillChildren()
        {
            foreach (var item in items)
                if (item is Tween child) { child.active = false; if (child is Sequence s) s.KillChildren(); }
        }
    }

    /// <summary>
    /// The eases with their usual formulas; t and the result run 0..1 (Back overshoots).
    /// </summary>
    internal static class EaseManager
    {
        private const float BackOvershoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutQuint: return 1f - (float)Math.Pow(1f - t, 5);
                case Ease.InBack: return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
                case Ease.OutBack: t -= 1f; return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t;
            }
        }
    }

    /// <summary>
    /// Hidden object whose Update advances the tweens each frame by the scaled frame time.
    /// </summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update() => DOTween.Update(Time.deltaTime);

        private void OnDestroy()
        {
            // The engine was reset or the object destroyed: the tweens of that world end with it.
            if (DOTween.runner == this) DOTween.KillAll(false);
        }
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        internal static readonly List<Tween> tweens = new List<Tween>();
        internal static DOTweenComponent runner;

        internal static void Register(Tween t)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        /// <summary>
        /// Tween callbacks run inside try/catch: an exception is logged and the tweens go on.
        /// </summary>
        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Update(float deltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.isPlaying) continue;
                if (Tween.IsDestroyed(t.target)) { Despawn(t); continue; }
                bool ended;
                try { ended = t.Goto(t.backwards ? t.elapsed - deltaTime : t.elapsed + deltaTime); }
                catch (Exception e)
                {
                    // A getter/setter failing (e.g. on an object destroyed meanwhile) ends the
                    // tween.
                    if (!Tween.IsDestroyed(t.target)) Debug.LogException(e);
                    Despawn(t);
                    continue;
                }
                // rewound: waits at its start
                if (t.backwards) { if (t.elapsed <= 0f) t.isPlaying = false; }
                else if (ended) Despawn(t);
            }
        }

        internal static void Despawn(Tween t)
        {
            t.active = false;
            t.isPlaying = false;
            if (t is Sequence s) s.KillChildren();
            tweens.Remove(t);
        }

        internal static void KillAll(bool complete)
        {
            foreach (var t in tweens.ToArray()) t.Kill(complete);
            tweens.Clear();
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Register(s);
            return s;
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => TweenerCore<int, int, NoOptions>.Create(getter, setter, endValue, duration, Plugins.IntPlugin.Instance);

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => TweenerCore<float, float, FloatOptions>.Create(getter, setter, endValue, duration, Plugins.FloatPlugin.Instance);

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => TweenerCore<Vector3, Vector3, VectorOptions>.Create(getter, setter, endValue, duration, Plugins.Vector3Plugin.Instance);

        /// <summary>
        /// Kills the running tweens whose target is targetOrId; returns how many.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int count = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && Equals(t.target, targetOrId)) { t.Kill(complete); count++; }
            return count;
        }

        public static int TotalPlayingTweens()
        {
            int count = 0;
            foreach (var t in tweens) if (t.active && t.isPlaying && !t.isComplete) count++;
            return count;
        }

        /// <summary>
        /// Kills every tween without callbacks.
        /// </summary>
        public static void Clear(bool destroy = false)
        {
            foreach (var t in tweens.ToArray()) Despawn(t);
            tweens.Clear();
            if (destroy) defaultEaseType = Ease.OutQuad;
        }

        /// <summary>
        /// Only a memory hint in DOTween; here it sizes the tween list.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            tweens.Capacity = Math.Max(tweens.Count, tweenersCapacity + sequencesCapacity);
        }
    }
}
