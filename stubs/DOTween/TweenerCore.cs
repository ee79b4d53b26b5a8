// Stand-in for DOTween: TweenerCore (one value tweened through a getter/setter), the value plugins,
// options and paths
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T2 startValue, endValue, changeValue;
        internal TPlugOptions plugOptions;
        internal TweenPlugin<T1, T2, TPlugOptions> plugin;
        internal Func<T2> endValueAtStartup;   // end known only when the tween starts (DOLookAt)

        internal TweenerCore() { }

        internal static TweenerCore<T1, T2, TPlugOptions> Create(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            TweenPlugin<T1, T2, TPlugOptions> plugin, object target = null)
        {
            var t = new TweenerCore<T1, T2, TPlugOptions> { getter = getter, setter = setter, endValue = endValue, duration = duration, plugin = plugin, target = target };
            DOTween.Register(t);
            return t;
        }

        /// <summary>
        /// Reads the start value; a relative end is added to it; a speed-based duration is a speed.
        /// </summary>
        internal override void Startup()
        {
            if (endValueAtStartup != null) endValue = endValueAtStartup();
            plugin.Setup(this);
            if (isSpeedBased) duration = duration > 0f ? plugin.Distance(this) / duration : 0f;
        }

        internal override void Render(float t, bool callbacks)
        {
            float f = duration <= 0f || t >= duration ? 1f : EaseManager.Evaluate(ease, t / duration);
            setter(plugin.Evaluate(this, f));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions { }
    public struct NoOptions : IPlugOptions { }
    public struct FloatOptions : IPlugOptions { internal bool snapping; }
    public struct VectorOptions : IPlugOptions { internal AxisConstraint axisConstraint; internal bool snapping; }
    public struct ColorOptions : IPlugOptions { internal bool alphaOnly; }
    /// <summary>
    /// Empty in this stub, unlike DOTween's QuaternionOptions, which carries the rotate mode and an
    /// axis constraint; here every rotation takes the short way round on each axis.
    /// </summary>
    public struct QuaternionOptions : IPlugOptions { }
    /// <summary>
    /// Only closing and axis locking are kept here, unlike DOTween's PathOptions, which also
    /// carries the path's orientation settings (look-ahead or look-at); this stub never turns the
    /// target along the path.
    /// </summary>
    public struct PathOptions : IPlugOptions { internal bool isClosedPath; internal AxisConstraint lockPositionAxis, lockRotationAxis; }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>Waypoints a DOPath tween moves through at constant speed. The tween's start
    /// position is the first point; CatmullRom segments are sampled at the path's
    /// resolution.</summary>
    public class Path
    {
        internal readonly PathType type;
        internal readonly int resolution;
        internal readonly Vector3[] wps;
        private readonly List<Vector3> points = new List<Vector3>();
        // distance from the start to each point
        private readonly List<float> lengths = new List<float>();
        internal float length;

        internal Path(PathType type, Vector3[] waypoints, int resolution)
        {
            this.type = type;
            wps = (Vector3[])waypoints.Clone();
            this.resolution = Math.Max(1, resolution);
        }

        internal void Build(Vector3 start, bool closed)
        {
            var all = new List<Vector3> { start };
            all.AddRange(wps);
            if (closed) all.Add(start);
            points.Clear();
            points.Add(all[0]);
            for (int i = 0; i < all.Count - 1; i++)
            {
                if (type != PathType.CatmullRom) { points.Add(all[i + 1]); continue; }
                Vector3 p0 = all[Math.Max(i - 1, 0)], p1 = all[i], p2 = all[i + 1], p3 = all[Math.Min(i + 2, all.Count - 1)];
                for (int k = 1; k <= resolution; k++) points.Add(CatmullRom(p0, p1, p2, p3, (float)k / resolution));
            }
            lengths.Clear();
            length = 0f;
            for (int i = 0; i < points.Count; i++)
            {
                if (i > 0) length += Vector3.Distance(points[i - 1], points[i]);
                lengths.Add(length);
            }
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        /// <summary>
        /// The point at fraction f (0..1) of the path's length.
        /// </summary>
        internal Vector3 PointAt(float f)
        {
            if (points.Count == 1 || length <= 0f) return points[points.Count - 1];
            float d = Mathf.Clamp01(f) * length;
            int i = 1;
            while (i < points.Count - 1 && lengths[i] < d) i++;
            float seg = lengths[i] - lengths[i - 1];
            return seg <= 0f ? points[i] : Vector3.Lerp(points[i - 1], points[i], (d - lengths[i - 1]) / seg);
        }
    }
}

namespace DG.Tweening.Plugins
{
    using DG.Tweening.Core;

    /// <summary>
    /// How one kind of value starts, how far it goes and where it is at eased fraction f.
    /// </summary>
    internal abstract class TweenPlugin<T1, T2, TO> where TO : struct, IPlugOptions
    {
        internal abstract void Setup(TweenerCore<T1, T2, TO> t);
        internal abstract float Distance(TweenerCore<T1, T2, TO> t);
        internal abstract T1 Evaluate(TweenerCore<T1, T2, TO> t, float f);
    }

    internal sealed class IntPlugin : TweenPlugin<int, int, NoOptions>
    {
        internal static readonly IntPlugin Instance = new IntPlugin();
        internal override void Setup(TweenerCore<int, int, NoOptions> t)
        {
            t.startValue = t.getter();
            if (t.isRelative) t.endValue += t.startValue;
            t.changeValue = t.endValue - t.startValue;
        }
        internal override float Distance(TweenerCore<int, int, NoOptions> t) => Math.Abs(t.changeValue);
        internal override int Evaluate(TweenerCore<int, int, NoOptions> t, float f) => (int)Math.Round(t.startValue + t.changeValue * (double)f);
    }

    internal sealed class FloatPlugin : TweenPlugin<float, float, FloatOptions>
    {
        internal static readonly FloatPlugin Instance = new FloatPlugin();
        internal override void Setup(TweenerCore<float, float, FloatOptions> t)
        {
            t.startValue = t.getter();
            if (t.isRelative) t.endValue += t.startValue;
            t.changeValue = t.endValue - t.startValue;
        }
        internal override float Distance(TweenerCore<float, float, FloatOptions> t) => Math.Abs(t.changeValue);
        internal override float Evaluate(TweenerCore<float, float, FloatOptions> t, float f)
        {
            float v = t.startValue + t.changeValue * f;
            return t.plugOptions.snapping ? (float)Math.Round(v) : v;
        }
    }

    internal class Vector3Plugin : TweenPlugin<Vector3, Vector3, VectorOptions>
    {
        internal static readonly Vector3Plugin Instance = new Vector3Plugin();
        internal override void Setup(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            t.startValue = t.getter();
            if (t.isRelative) t.endValue += t.startValue;
            t.changeValue = t.endValue - t.startValue;
        }
        internal override float Distance(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            var c = t.changeValue;
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X: return Math.Abs(c.x);
                case AxisConstraint.Y: return Math.Abs(c.y);
                case AxisConstraint.Z: return Math.Abs(c.z);
                default: return c.magnitude;
            }
        }
        /// <summary>
        /// With an axis constraint only that axis moves; the others keep their current value.
        /// </summary>
        internal override Vector3 Evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, float f)
        {
            var o = t.plugOptions;
            Vector3 s = t.startValue, c = t.changeValue;
            Vector3 v = o.axisConstraint == AxisConstraint.None ? s + c * f : t.getter();
            if (o.axisConstraint == AxisConstraint.X) v.x = s.x + c.x * f;
            else if (o.axisConstraint == AxisConstraint.Y) v.y = s.y + c.y * f;
            else if (o.axisConstraint == AxisConstraint.Z) v.z = s.z + c.z * f;
            return o.snapping ? Snap(v) : v;
        }
        internal static Vector3 Snap(Vector3 v) => new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
    }

    internal sealed class Vector2Plugin : TweenPlugin<Vector2, Vector2, VectorOptions>
    {
        internal static readonly Vector2Plugin Instance = new Vector2Plugin();
        internal override void Setup(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            t.startValue = t.getter();
            if (t.isRelative) t.endValue += t.startValue;
            t.changeValue = t.endValue - t.startValue;
        }
        internal override float Distance(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            var c = t.changeValue;
            var axis = t.plugOptions.axisConstraint;
            return axis == AxisConstraint.X ? Math.Abs(c.x) : axis == AxisConstraint.Y ? Math.Abs(c.y) : c.magnitude;
        }
        internal override Vector2 Evaluate(TweenerCore<Vector2, Vector2, VectorOptions> t, float f)
        {
            var o = t.plugOptions;
            Vector2 s = t.startValue, c = t.changeValue;
            Vector2 v = o.axisConstraint == AxisConstraint.None ? s + c * f : t.getter();
            if (o.axisConstraint == AxisConstraint.X) v.x = s.x + c.x * f;
            else if (o.axisConstraint == AxisConstraint.Y) v.y = s.y + c.y * f;
            return o.snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
        }
    }

    internal sealed class ColorPlugin : TweenPlugin<Color, Color, ColorOptions>
    {
        internal static readonly ColorPlugin Instance = new ColorPlugin();
        internal override void Setup(TweenerCore<Color, Color, ColorOptions> t)
        {
            t.startValue = t.getter();
            if (t.isRelative) t.endValue += t.startValue;
            t.changeValue = t.endValue - t.startValue;
        }
        internal override float Distance(TweenerCore<Color, Color, ColorOptions> t)
        {
            var c = t.changeValue;
            return t.plugOptions.alphaOnly ? Math.Abs(c.a) : (float)Math.Sqrt(c.r * c.r + c.g * c.g + c.b * c.b + c.a * c.a);
        }
        /// <summary>
        /// A fade (alphaOnly) moves only the alpha; the other channels keep their current value.
        /// </summary>
        internal override Color Evaluate(TweenerCore<Color, Color, ColorOptions> t, float f)
        {
            if (!t.plugOptions.alphaOnly) return t.startValue + t.changeValue * f;
            var v = t.getter();
            v.a = t.startValue.a + t.changeValue.a * f;
            return v;
        }
    }

    /// <summary>
    /// Rotation by euler angles, each axis the short way round (RotateMode.Fast).
    /// </summary>
    internal sealed class QuaternionPlugin : TweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        internal static readonly QuaternionPlugin Instance = new QuaternionPlugin();
        /// <summary>
        /// The same Fast behaviour is applied whatever rotate mode a caller asked for, unlike
        /// DOTween, which also supports FastBeyond360 and the additive world- and local-axis modes.
        /// </summary>
        internal override void Setup(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            t.startValue = t.getter().eulerAngles;
            if (t.isRelative) t.endValue += t.startValue;
            var c = t.endValue - t.startValue;
            t.changeValue = new Vector3(Mathf.DeltaAngle(0f, c.x), Mathf.DeltaAngle(0f, c.y), Mathf.DeltaAngle(0f, c.z));
        }
        internal override float Distance(TweenerCore<Quaternion, Vector3, QuaternionOptions> t) => t.changeValue.magnitude;
        internal override Quaternion Evaluate(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float f)
            => Quaternion.Euler(t.startValue + t.changeValue * f);
    }

    internal sealed class PathPlugin : TweenPlugin<Vector3, Path, PathOptions>
    {
        internal static readonly PathPlugin Instance = new PathPlugin();
        internal override void Setup(TweenerCore<Vector3, Path, PathOptions> t)
        {
            t.endValue.Build(t.getter(), t.plugOptions.isClosedPath);
            t.startValue = t.changeValue = t.endValue;
        }
        internal override float Distance(TweenerCore<Vector3, Path, PathOptions> t) => t.endValue.length;
        /// <summary>
        /// Locked position axes keep their current value.
        /// </summary>
        internal override Vector3 Evaluate(TweenerCore<Vector3, Path, PathOptions> t, float f)
        {
            var p = t.endValue.PointAt(f);
            var lockAxis = t.plugOptions.lockPositionAxis;
            if (lockAxis != AxisConstraint.None)
            {
                var cur = t.getter();
                if ((lockAxis & AxisConstraint.X) != 0) p.x = cur.x;
                if ((lockAxis & AxisConstraint.Y) != 0) p.y = cur.y;
                if ((lockAxis & AxisConstraint.Z) != 0) p.z = cur.z;
            }
            return p;
        }
    }

    /// <summary>
    /// Moves straight from the start to the end while hopping numJumps times jumpPower high.
    /// </summary>
    internal sealed class JumpPlugin : Vector3Plugin
    {
        private readonly float jumpPower;
        private readonly int numJumps;
        internal JumpPlugin(float jumpPower, int numJumps) { this.jumpPower = jumpPower; this.numJumps = Math.Max(1, numJumps); }

        /// <summary>
        /// Each hop is a parabola, 4·jumpPower·h·(1−h), folded into this one Vector3 tween; for
        /// example, f = 0.25 with 2 jumps gives h = 0.5, the peak. DOTween's DOJump instead returns
        /// a Sequence of separate eased up and down Y tweens.
        /// </summary>
        internal override Vector3 Evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, float f)
        {
            var v = t.startValue + t.changeValue * f;
            float u = f * numJumps, hop = f >= 1f || f <= 0f ? 0f : u - (float)Math.Floor(u);
            v.y += jumpPower * 4f * hop * (1f - hop);
            return t.plugOptions.snapping ? Snap(v) : v;
        }
    }

    /// <summary>
    /// Random offsets within strength, vibrato per second, fading out to the start position.
    /// </summary>
    internal sealed class ShakePlugin : Vector3Plugin
    {
        private static readonly System.Random random = new System.Random();
        private readonly int vibrato;
        private readonly bool fadeOut;
        private Vector3[] offsets;
        internal ShakePlugin(int vibrato, bool fadeOut) { this.vibrato = vibrato; this.fadeOut = fadeOut; }

        internal override void Setup(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            t.startValue = t.getter();
            Vector3 strength = t.endValue;
            // Offsets are drawn independently per axis within strength, unlike DOTween's shake,
            // which also takes a randomness angle that has no counterpart here.
            int n = Math.Max(2, (int)Math.Round(vibrato * t.duration));
            offsets = new Vector3[n + 1];
            for (int k = 1; k < n; k++)
            {
                float decay = fadeOut ? 1f - (float)k / n : 1f;
                offsets[k] = new Vector3(strength.x * R(), strength.y * R(), strength.z * R()) * decay;
            }
        }
        private static float R() { lock (random) return (float)(random.NextDouble() * 2 - 1); }
        internal override float Distance(TweenerCore<Vector3, Vector3, VectorOptions> t) => t.endValue.magnitude;

        internal override Vector3 Evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, float f)
        {
            if (f >= 1f) return t.startValue;
            float x = Mathf.Clamp01(f) * (offsets.Length - 1);
            int k = (int)x;
            return t.startValue + Vector3.Lerp(offsets[k], offsets[k + 1], x - k);
        }
    }
}
