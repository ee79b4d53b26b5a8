// Stand-in for the Unity engine: asset types (TextAsset, textures, Sprite, AudioClip, Material, Font, animation assets, SpriteAtlas)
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
        public long dataSize => bytes.LongLength;
        public override string ToString() => text;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC2_RGBA8 = 47, ASTC_6x6 = 50 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Texture2D() : this(100, 100) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
        public static Texture2D whiteTexture => Filled(Color.white);
        public static Texture2D blackTexture => Filled(Color.black);
        static Texture2D Filled(Color c) { var t = new Texture2D(4, 4); for (int i = 0; i < 16; i++) t.Pixels[i] = c; return t; }
        Color[] Pixels => m_pixels ??= new Color[Math.Max(0, width * height)];
        public Color GetPixel(int x, int y) { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); return width * height == 0 ? Color.clear : Pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color; }
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int width, int height) { this.width = width; this.height = height; m_pixels = null; return true; }
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        public byte[] EncodeToPNG() => new byte[0];
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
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
        public bool LoadAudioData() => true;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) { lock (s_ids) { if (!s_ids.TryGetValue(name, out var id)) s_ids[name] = id = s_ids.Count + 1; return id; } }
        public bool isSupported => true;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { if (source != null) { shader = source.shader; foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value; name = source.name; } }
        Material() { }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public bool HasProperty(string name) => m_props.ContainsKey(name);
        public void SetColor(string name, Color value) => m_props[name] = value;
        public Color GetColor(string name) => m_props.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string name, float value) => m_props[name] = value;
        public float GetFloat(string name) => m_props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInt(string name, int value) => m_props[name] = (float)value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetTexture(string name, Texture value) => m_props[name] = value;
        public Texture GetTexture(string name) => m_props.TryGetValue(name, out var v) ? v as Texture : null;
        public void SetVector(string name, Vector4 value) => m_props[name] = value;
        public Vector4 GetVector(string name) => m_props.TryGetValue(name, out var v) && v is Vector4 x ? x : Vector4.zero;
        public void EnableKeyword(string keyword) => m_props["keyword:" + keyword] = true;
        public void DisableKeyword(string keyword) => m_props.Remove("keyword:" + keyword);
        public bool IsKeywordEnabled(string keyword) => m_props.ContainsKey("keyword:" + keyword);
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get; set; } = 14;
        public bool dynamic => true;
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(vertices[0], Vector3.zero); foreach (var v in vertices) b.Encapsulate(v); bounds = b;
        }
    }

    public class Motion : Object
    {
        public virtual float averageDuration => 0f;
        public bool isLooping { get; set; }
    }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public sealed class AnimationClip : Motion
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public override float averageDuration => length;
        /// <summary>Functions an Animator playing this clip calls on its object as the clip passes their time.</summary>
        public AnimationEvent[] events { get => m_events.ToArray(); set => m_events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
        public void AddEvent(AnimationEvent evt) => m_events.Add(evt);
        [NonSerialized] internal List<AnimationEvent> m_events = new List<AnimationEvent>();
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
        // The state an animator enters when it starts (none: it waits for Play) and the state each trigger leads to, from any state.
        internal string m_entry;
        internal readonly Dictionary<string, string> m_triggerStates = new Dictionary<string, string>();
        // The state that follows a state when its clip ends.
        internal readonly Dictionary<string, string> m_nextStates = new Dictionary<string, string>();
        // The parameters' default values, and the state machine behaviours on its states: by type (a state has the ones named after
        // it) or as a state's behaviour with its fields set.
        internal readonly Dictionary<string, object> m_defaults = new Dictionary<string, object>();
        internal readonly List<Type> m_behaviours = new List<Type>();
        internal readonly List<KeyValuePair<string, StateMachineBehaviour>> m_stateBehaviours = new List<KeyValuePair<string, StateMachineBehaviour>>();
    }
    public sealed class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public override AnimationClip[] animationClips => runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : base.animationClips;
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> m_sprites = new Dictionary<string, Sprite>();
        public int spriteCount => m_sprites.Count;
        public string tag => name;
        public bool isVariant => false;
        public bool CanBindTo(Sprite sprite) => sprite != null && m_sprites.ContainsValue(sprite);
        // Every name answers with a blank sprite of that name (the atlas images are not in the repo).
        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            if (!m_sprites.TryGetValue(name, out var s) || s == null) { s = Sprite.Blank(); s.name = name; m_sprites[name] = s; }
            return s;
        }
        public int GetSprites(Sprite[] sprites) { int i = 0; foreach (var s in m_sprites.Values) { if (i >= sprites.Length) break; sprites[i++] = s; } return i; }
    }
}
