// Stand-in for the Unity engine: Camera (real projection maths), renderers, colliders and Physics
// queries over their bounds, audio, particles
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_all = new List<Camera>();
        float? m_aspect;
        public static Camera main { get { foreach (var c in s_all) if (!c.m_destroyed && c.ActiveAndEnabled && c.m_go.tag == "MainCamera") return c; return null; } }
        internal static void Reset() => s_all.Clear();
        internal override void OnEngineEnable() { if (!s_all.Contains(this)) s_all.Add(this); }
        internal override void OnEngineDestroy() => s_all.Remove(this);

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public int pixelWidth => Mathf.RoundToInt(pixelRect.width);
        public int pixelHeight => Mathf.RoundToInt(pixelRect.height);
        public float aspect { get => m_aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => m_aspect = value; }

        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform; var l = Quaternion.Inverse(t.rotation) * (position - t.position);
            if (orthographic) { float h = orthographicSize, w = h * aspect; return new Vector3((l.x / w + 1f) * 0.5f, (l.y / h + 1f) * 0.5f, l.z); }
            float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
            return new Vector3((l.x / (z * TanHalf * aspect) + 1f) * 0.5f, (l.y / (z * TanHalf) + 1f) * 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float x = position.x * 2f - 1f, y = position.y * 2f - 1f; Vector3 l;
            if (orthographic) { float h = orthographicSize; l = new Vector3(x * h * aspect, y * h, position.z); }
            else l = new Vector3(x * position.z * TanHalf * aspect, y * position.z * TanHalf, position.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 ScreenToViewportPoint(Vector3 position) { var r = pixelRect; return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z); }
        public Vector3 ViewportToScreenPoint(Vector3 position) { var r = pixelRect; return new Vector3(position.x * r.width + r.x, position.y * r.height + r.y, position.z); }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Ray ViewportPointToRay(Vector3 position)
        {
            var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }

    public enum SpriteDrawMode { Simple, Sliced}

    public class Renderer : Component
    {
        Material m_shared;
        public bool enabled { get => m_enabled; set => Runtime.SetEnabled(this, value); }
        public Material sharedMaterial { get => m_shared; set => m_shared = value; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID); set => sortingLayerID = SortingLayer.NameToID(value); }
        public int sortingOrder { get; set; }
        protected virtual Vector3 LocalSize => Vector3.one;
        /// <summary>
        /// Bounds here are LocalSize, which is a unit box on the base class, scaled by lossyScale
        /// and centred on the position, ignoring rotation and any mesh, whereas Unity computes
        /// renderer bounds from the mesh or sprite in world space.
        /// </summary>
        public virtual Bounds bounds { get { var s = Vector3.Scale(transform.lossyScale, LocalSize); return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))); } }
    }
    public class MeshRenderer : Renderer { }
    public sealed class SkinnedMeshRenderer : Renderer { }
    public sealed class SpriteRenderer : Renderer
    {
        Vector2? m_size;
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get => m_size ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.one); set => m_size = value; }
        protected override Vector3 LocalSize { get { var s = drawMode == SpriteDrawMode.Simple ? (sprite != null ? sprite.bounds.size : Vector3.zero) : (Vector3)size; return new Vector3(s.x, s.y, 0.2f); } }
    }
    public sealed class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }
    public sealed class TrailRenderer : Renderer
    {
        /// <summary>
        /// In this stub positionCount only ever changes when it is reset to zero, whereas a Unity
        /// trail adds points as the object moves.
        /// </summary>
        public int positionCount { get; private set; }
        public void Clear() => positionCount = 0;
    }

    public struct SortingLayer
    {
        static readonly List<string> s_names = new List<string> { "Default" };
        // Layers are known by name: a new name gets the next id.
        public static int NameToID(string name) { if (string.IsNullOrEmpty(name)) return 0; int i = s_names.IndexOf(name); if (i < 0) { s_names.Add(name); i = s_names.Count - 1; } return i; }
        public static string IDToName(int id) => id >= 0 && id < s_names.Count ? s_names[id] : "<unknown layer>";
    }

    /// <summary>
    /// Unity also has an Ignore value, which this stub lacks.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal, Collide }

    public class Collider : Component
    {
        public bool enabled { get => m_enabled; set => Runtime.SetEnabled(this, value); }
        public bool isTrigger { get; set; }
        // Without a shape of its own a collider covers the unit box around its transform.
        protected virtual Vector3 LocalCenter => Vector3.zero;
        protected virtual Vector3 LocalSize => Vector3.one;
        public virtual Bounds bounds
        {
            get
            {
                var t = transform; var c = LocalCenter; var e = LocalSize * 0.5f; Bounds b = default; bool first = true;
                for (int i = 0; i < 8; i++)
                {
                    var p = t.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
                    if (first) { b = new Bounds(p, Vector3.zero); first = false; } else b.Encapsulate(p);
                }
                return b;
            }
        }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!ActiveAndEnabled || !bounds.IntersectRay(ray, out var d) || d > maxDistance) return false;
            // The hit point lies on the collider's world bounds box, and the normal is just the
            // reversed ray direction, whereas Unity hits the actual collider shape and reports
            // that shape's surface normal.
            hitInfo = new RaycastHit { m_collider = this, point = ray.GetPoint(d), distance = d, normal = -ray.direction };
            return true;
        }
    }
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        protected override Vector3 LocalCenter => center;
        protected override Vector3 LocalSize => size;
    }
    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        protected override Vector3 LocalCenter => center;
        protected override Vector3 LocalSize { get { var s = Vector3.one * radius * 2f; s[direction] = Math.Max(height, radius * 2f); return s; } }
    }
    public class Collider2D : Behaviour
    {
    }
    public sealed class Rigidbody : Component
    {
    }

    public struct RaycastHit
    {
        internal Collider m_collider;
        public Collider collider => m_collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    /// <summary>
    /// Ray and sphere queries against the world bounds of active, enabled colliders (no rigid body
    /// simulation).
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;
        static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Scenes.FindObjects(typeof(Collider), false, false))
                if (c.ActiveAndEnabled && ((1 << c.m_go.layer) & layerMask) != 0 && (triggers || !c.isTrigger)) yield return c;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask, q)) if (c.Raycast(ray, out var h, maxDistance)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = all.Length > 0 ? all[0] : default;
            return all.Length > 0;
        }
        /// <summary>
        /// Each collider's world bounds box is tested against the sphere, not its real shape as in
        /// Unity, so the empty corners of a capsule or of a rotated box also count as overlapping.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Colliders(layerMask, q).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
    }

    public class AudioBehaviour : Behaviour { }
    public sealed class AudioListener : AudioBehaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    /// <summary>
    /// Keeps its clip and settings; "plays" for the clip's length in game time (the clips here are
    /// blank).
    /// </summary>
    public sealed class AudioSource : AudioBehaviour
    {
        [NonSerialized] bool m_playing, m_paused;
        [NonSerialized] double m_start;
        [NonSerialized] int m_startFrame;
        internal readonly List<AudioClip> m_oneShots = new List<AudioClip>();
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get => m_playing ? (float)(Time.s_unscaled - m_start) * pitch : 0f; set => m_start = Time.s_unscaled - value / (pitch != 0 ? pitch : 1f); }
        public bool isPlaying => m_playing && !m_paused && (loop || Time.s_frame == m_startFrame || clip != null && time < clip.length);
        public void Play() { if (!ActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; } m_playing = true; m_paused = false; m_start = Time.s_unscaled; m_startFrame = Time.s_frame; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// In this stub nothing plays and volumeScale is ignored: the clip is only added to
        /// m_oneShots, whereas Unity plays the clip scaled by that volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null && ActiveAndEnabled) m_oneShots.Add(clip); }
        public void Stop() { m_playing = false; m_paused = false; }
        internal override void OnEngineEnable() { if (playOnAwake && clip != null && !m_playing) Play(); }
        internal override void OnEngineDisable() => Stop();
    }

    /// <summary>
    /// Unity also has StopEmittingAndClear, which this stub lacks, so Stop never clears particles
    /// that are still alive.
    /// </summary>
    public enum ParticleSystemStopBehavior { StopEmitting }
    /// <summary>
    /// Unity also has the Curve, TwoCurves and TwoConstants modes; here every curve is a constant,
    /// and the lifetime checks read only its constant.
    /// </summary>
    public enum ParticleSystemCurveMode { Constant}

    /// <summary>
    /// No particles are drawn: a system keeps its settings and is alive while playing (and for the
    /// start lifetime after emission ends).
    /// </summary>
    public sealed class ParticleSystem : Component, ITicking
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; this.constant = constant; constantMin = constant; constantMax = constant; curveMultiplier = 1f; }
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; colorMin = color; colorMax = color; }
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            public MinMaxCurve startLifetime { get => s.m_lifetime; set => s.m_lifetime = value; }
            public MinMaxCurve startRotation { get => s.m_rotation; set => s.m_rotation = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.m_emission; set => s.m_emission = value; }
        }
        float m_duration = 5f, m_simSpeed = 1f;
        bool m_loop = true, m_playOnAwake = true, m_emission = true;
        MinMaxCurve m_lifetime = 5f, m_rotation = 0f;
        MinMaxGradient m_color = Color.white;
        [NonSerialized] bool m_playing, m_paused;
        [NonSerialized] float m_time, m_sinceEmitEnd = -1f;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public Color startColor { get => m_color.color; set => m_color = value; }
        bool Emitting => m_playing && m_emission && (m_loop || m_time < m_duration);

        IEnumerable<ParticleSystem> Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { if (!p.m_playing) p.m_time = 0f; p.m_playing = true; p.m_paused = false; p.m_sinceEmitEnd = -1f; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in Tree(withChildren)) { if (p.m_playing && stopBehavior == ParticleSystemStopBehavior.StopEmitting) p.m_sinceEmitEnd = 0f; else p.m_sinceEmitEnd = -1f; p.m_playing = false; p.m_paused = false; }
        }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) { foreach (var p in Tree(withChildren)) if (p.Emitting || (p.m_sinceEmitEnd >= 0f && p.m_sinceEmitEnd < p.m_lifetime.constant)) return true; return false; }
        void Advance(float dt)
        {
            if (m_playing && !m_paused)
            {
                bool was = Emitting; m_time += dt * m_simSpeed;
                if (was && !Emitting) m_sinceEmitEnd = 0f;
                if (!m_loop && m_time >= m_duration + m_lifetime.constant) { m_playing = false; m_sinceEmitEnd = -1f; }
            }
            if (!m_playing && m_sinceEmitEnd >= 0f) { m_sinceEmitEnd += dt * m_simSpeed; if (m_sinceEmitEnd >= m_lifetime.constant) m_sinceEmitEnd = -1f; }
        }
        void ITicking.Tick() => Advance(Time.deltaTime);
        internal override void OnEngineEnable() { if (m_playOnAwake && !m_playing) Play(false); }
        internal override void OnEngineDisable() { m_playing = false; m_sinceEmitEnd = -1f; }
    }
}
