// Stand-in for DOTween: settings, control and shortcut extensions (DOMove, DOFade, DOAnchorPos ...)
// and DOVirtual
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        private static bool CanAdd(Sequence s, Tween t)
        {
            // Whether the sequence itself has already started is not checked here, so a tween can
            // still be placed on a running sequence's timeline; DOTween instead ignores an add to
            // a sequence that has started and is locked.
            if (s == null || t == null || !s.active || !t.active || t.isSequenced || t.started) return false;
            DOTween.tweens.Remove(t);
            t.isSequenced = true;
            if (t.loops < 0) t.loops = 1;   // infinite loops cannot be nested
            return true;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (CanAdd(s, t)) s.Add(t, s.duration, t.FullDuration);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (CanAdd(s, t)) s.Add(t, s.lastInsertTime, t.FullDuration);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (CanAdd(s, t)) s.Add(t, atPosition, t.FullDuration);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && callback != null) s.Add(new SequenceCallback { callback = callback }, s.duration, 0f);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.lastInsertTime = s.duration;
            s.duration += interval;
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            foreach (var item in s.items) { item.sequencedPosition += interval; item.sequencedEnd += interval; }
            s.duration += interval;
            s.lastInsertTime = 0f;
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }

        /// <summary>
        /// -1 loops forever; 0 counts as 1.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.started) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>
        /// The end value is an offset from the start value (tweeners only).
        /// </summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t is Tweener && !t.started) t.isRelative = isRelative;
            return t;
        }

        /// <summary>
        /// The duration is a speed (units per second) (tweeners only).
        /// </summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t is Tweener && !t.started) t.isSpeedBased = isSpeedBased;
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<Vector3, Vector3, VectorOptions> t, AxisConstraint axisConstraint, bool snapping = false)
        {
            t.plugOptions.axisConstraint = axisConstraint;
            t.plugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath,
            AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
        {
            t.plugOptions.isClosedPath = closePath;
            t.plugOptions.lockPositionAxis = lockPosition;
            t.plugOptions.lockRotationAxis = lockRotation;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsComplete(this Tween t) => t.isComplete;
        public static bool IsPlaying(this Tween t) => t.active && t.isPlaying && !t.isComplete;
        public static float ElapsedDirectionalPercentage(this Tween t) => t.DirectionalPercentage();

        public static void Complete(this Tween t) => Complete(t, false);

        /// <summary>Goes to the end and fires OnComplete, then the tween is killed. withCallbacks:
        /// a sequence's inner callbacks fire too. Tweens that loop forever and nested tweens are
        /// left alone.</summary>
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (!t.active || t.isSequenced || t.loops < 0) return;
            if (Tween.IsDestroyed(t.target)) { DOTween.Despawn(t); return; }
            bool wasComplete = t.isComplete;
            t.Goto(float.MaxValue, withCallbacks);
            if (!withCallbacks && !wasComplete) DOTween.Invoke(t.onComplete);
            DOTween.Despawn(t);
        }

        /// <summary>
        /// Stops the tween where it is; OnComplete runs only with complete = true.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active || t.isSequenced) return;
            if (complete) t.Complete();
            if (t.active) DOTween.Despawn(t);
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            // The callback runs from the setter here, so a later OnUpdate on the returned tween
            // runs alongside it; in DOTween the callback is the tween's OnUpdate, which a later
            // OnUpdate call replaces.
            return DOTween.To(() => value, x => { value = x; onVirtualUpdate(x); }, to, duration);
        }

        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
            => from + (to - from) * EaseManager.Evaluate(easeType, lifetimePercentage);
    }

    internal static class Shortcut
    {
        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end,
            float duration, AxisConstraint axis = AxisConstraint.None, bool snapping = false, Vector3Plugin plugin = null)
        {
            var t = TweenerCore<Vector3, Vector3, VectorOptions>.Create(g, s, end, duration, plugin ?? Vector3Plugin.Instance, target);
            t.plugOptions.axisConstraint = axis;
            t.plugOptions.snapping = snapping;
            return t;
        }

        internal static TweenerCore<Vector2, Vector2, VectorOptions> V2(RectTransform target, DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end,
            float duration, AxisConstraint axis, bool snapping)
        {
            var t = TweenerCore<Vector2, Vector2, VectorOptions>.Create(g, s, end, duration, Vector2Plugin.Instance, target);
            t.plugOptions.axisConstraint = axis;
            t.plugOptions.snapping = snapping;
            return t;
        }

        internal static TweenerCore<float, float, FloatOptions> Float(object target, DOGetter<float> g, DOSetter<float> s, float end, float duration, bool snapping = false)
        {
            var t = TweenerCore<float, float, FloatOptions>.Create(g, s, end, duration, FloatPlugin.Instance, target);
            t.plugOptions.snapping = snapping;
            return t;
        }

        internal static TweenerCore<Color, Color, ColorOptions> ColorTo(object target, DOGetter<Color> g, DOSetter<Color> s, Color end, float duration, bool alphaOnly)
        {
            var t = TweenerCore<Color, Color, ColorOptions>.Create(g, s, end, duration, ColorPlugin.Instance, target);
            t.plugOptions.alphaOnly = alphaOnly;
            return t;
        }

        internal static TweenerCore<Color, Color, ColorOptions> FadeTo(object target, DOGetter<Color> g, DOSetter<Color> s, float end, float duration)
            => ColorTo(target, g, s, new Color(0f, 0f, 0f, end), duration, true);
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Kills the tweens whose target is this component; returns how many.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Shortcut.V3(target, () => target.position, x => target.position = x, endValue, duration, AxisConstraint.None, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Shortcut.V3(target, () => target.position, x => target.position = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Shortcut.V3(target, () => target.position, x => target.position = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Shortcut.V3(target, () => target.localPosition, x => target.localPosition = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => Shortcut.V3(target, () => target.localScale, x => target.localScale = x, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
            => Shortcut.V3(target, () => target.localScale, x => target.localScale = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y);

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => TweenerCore<Quaternion, Vector3, QuaternionOptions>.Create(() => target.rotation, x => target.rotation = x, endValue, duration, QuaternionPlugin.Instance, target);

        /// <summary>
        /// Turns to face towards (read when the tween starts); an axis constraint turns only around
        /// that axis.
        /// </summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            var t = TweenerCore<Quaternion, Vector3, QuaternionOptions>.Create(() => target.rotation, x => target.rotation = x, Vector3.zero, duration, QuaternionPlugin.Instance, target);
            t.endValueAtStartup = () =>
            {
                var dir = towards - target.position;
                var start = target.eulerAngles;
                var end = dir == Vector3.zero ? start : Quaternion.LookRotation(dir, up ?? Vector3.up).eulerAngles;
                if (axisConstraint == AxisConstraint.X) { end.y = start.y; end.z = start.z; }
                else if (axisConstraint == AxisConstraint.Y) { end.x = start.x; end.z = start.z; }
                else if (axisConstraint == AxisConstraint.Z) { end.x = start.x; end.y = start.y; }
                return end;
            };
            return t;
        }

        /// <summary>
        /// Moves to endValue while hopping numJumps times; the sequence's ease defaults to
        /// DOTween.defaultEaseType.
        /// </summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var jump = Shortcut.V3(target, () => target.position, x => target.position = x, endValue, duration, AxisConstraint.None, snapping,
                new JumpPlugin(jumpPower, numJumps)).SetEase(Ease.Linear);
            return DOTween.Sequence().Append(jump).SetTarget(target).SetEase(DOTween.defaultEaseType);
        }

        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            var transform = target.transform;
            // randomness is not passed on and has no effect here, unlike DOTween, where it sets
            // how much (0 to 180) the direction of each shake may vary at random.
            return Shortcut.V3(target, () => transform.position, x => transform.position = x, strength, duration, AxisConstraint.None, false,
                new ShakePlugin(vibrato, fadeOut)).SetEase(Ease.Linear);
        }

        /// <summary>
        /// Moves through the waypoints from the current position; pathMode and gizmoColor do not
        /// matter here.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
            => TweenerCore<Vector3, Path, PathOptions>.Create(() => target.position, x => target.position = x, new Path(pathType, path, resolution), duration, PathPlugin.Instance, target);

        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
            => Shortcut.Float(target, () => target.volume, x => target.volume = x, Mathf.Clamp01(endValue), duration);
    }

    public static class ShortcutExtensions43
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
            => Shortcut.ColorTo(target, () => target.color, x => target.color = x, endValue, duration, false);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
            => Shortcut.FadeTo(target, () => target.color, x => target.color = x, endValue, duration);
    }

    public static class ShortcutExtensions46
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
            => Shortcut.ColorTo(target, () => target.color, x => target.color = x, endValue, duration, false);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Text target, Color endValue, float duration)
            => Shortcut.ColorTo(target, () => target.color, x => target.color = x, endValue, duration, false);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
            => Shortcut.FadeTo(target, () => target.color, x => target.color = x, endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration)
            => Shortcut.FadeTo(target, () => target.color, x => target.color = x, endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Outline target, float endValue, float duration)
            => Shortcut.FadeTo(target, () => target.effectColor, x => target.effectColor = x, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => Shortcut.Float(target, () => target.alpha, x => target.alpha = x, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration, bool snapping = false)
            => Shortcut.Float(target, () => target.value, x => target.value = x, endValue, duration, snapping);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Shortcut.V2(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, AxisConstraint.None, snapping);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Shortcut.V2(target, () => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(endValue, 0f), duration, AxisConstraint.X, snapping);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Shortcut.V2(target, () => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(0f, endValue), duration, AxisConstraint.Y, snapping);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Shortcut.V2(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, AxisConstraint.None, snapping);
    }
}
