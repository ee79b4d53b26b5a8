// Stand-in for the Unity engine: asset types (TextAsset, textures, Sprite, AudioClip, Material,
// Font, animation assets, SpriteAtlas)
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        [NonSerialized] string m_file;
        string m_text;
        byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text ?? ""; }
        internal static TextAsset FromFile(string file, string name) => new TextAsset { m_file = file, m_text = null, name = name };
        public string text => m_text ??= m_file != null ? File.ReadAllText(m_file) : Encoding.UTF8.GetString(bytes);
        public byte[] bytes => m_bytes ??= m_file != null ? File.ReadAllBytes(m_file) : Encoding.UTF8.GetBytes(m_text ?? "");
        public override string ToString() => text;
    }

    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5}

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Texture2D() : this(100, 100) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
        Color[] Pixels => m_pixels ??= new Color[Math.Max(0, width * height)];
        public void SetPixels(Color[] colors) => Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds((rect.size * 0.5f - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit);
        internal static Sprite Blank() => Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit > 0 ? pixelsPerUnit : 100f, name = texture != null ? texture.name : "" };
    }

    public sealed class AudioClip : Object
    {
        public float length => frequency > 0 ? samples / (float)frequency : 0f;
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class Material : Object
    {
        Material() { }
    }

    public sealed class Font : Object
    {
        public Font() { }
    }

    public class Motion : Object
    {
        public bool isLooping { get; set; }
    }
    public sealed class AnimationClip : Motion
    {
        public float length { get; set; }
        public void AddEvent(AnimationEvent evt) => m_events.Add(evt);
        [NonSerialized] internal List<AnimationEvent> m_events = new List<AnimationEvent>();
        /// <summary>
        /// A property the clip animates; the animator plays a GameObject's "m_IsActive" (at or
        /// above 0.5: active) and a script's float fields ("color.a").
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) => m_curves.Add((relativePath, type, propertyName, curve));
        [NonSerialized] internal List<(string Path, Type Type, string Property, AnimationCurve Curve)> m_curves = new List<(string, Type, string, AnimationCurve)>();
    }
    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
        public string stringParameter { get; set; } = "";
        public Object objectReferenceParameter { get; set; }
    }
    public class RuntimeAnimatorController : Object
    {
        public virtual AnimationClip[] animationClips => m_clips.ToArray();
        internal readonly List<AnimationClip> m_clips = new List<AnimationClip>();
        // The state an animator enters when it starts (none: it waits for Play) and the state each
        // trigger leads to, from any state.
        internal string m_entry;
        internal readonly Dictionary<string, string> m_triggerStates = new Dictionary<string, string>();
        // The state that follows a state when its clip ends.
        internal readonly Dictionary<string, string> m_nextStates = new Dictionary<string, string>();
        // The parameters' default values, and the state machine behaviours on its states: by type
        // (a state has the ones named after it) or as a state's behaviour with its fields set.
        internal readonly Dictionary<string, object> m_defaults = new Dictionary<string, object>();
        internal readonly List<Type> m_behaviours = new List<Type>();
        internal readonly List<KeyValuePair<string, StateMachineBehaviour>> m_stateBehaviours = new List<KeyValuePair<string, StateMachineBehaviour>>();
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> m_sprites = new Dictionary<string, Sprite>();
        // Every name answers with a blank sprite of that name (the atlas images are not in the
        // repo).
        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            if (!m_sprites.TryGetValue(name, out var s) || s == null) { s = Sprite.Blank(); s.name = name; m_sprites[name] = s; }
            return s;
        }
    }
}
