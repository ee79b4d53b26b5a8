// Stand-in for the Unity engine: placeholders for unwritten scene/prefab content, Instantiate
// (cloning), Resources and AssetBundle over data folders
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    // Serialized fields and the values Unity would never leave null in them.
    internal static class Placeholders
    {
        const int MaxDepth = 3, MaxNest = 4;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_copyFields = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngineType(Type k) => k.Assembly == typeof(Object).Assembly && k.Namespace != null && k.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
        static bool IsBookkeeping(Type k) => k == typeof(Object) || k == typeof(Component) || k == typeof(Behaviour) || k == typeof(MonoBehaviour) || k == typeof(Transform) || k == typeof(RectTransform) || k == typeof(ScriptableObject);
        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.IsDefined(typeof(SerializeReference), false)) return false;
            foreach (var a in f.GetCustomAttributes(true)) if (a.GetType().Name.StartsWith("Inject", StringComparison.Ordinal)) return false;
            return true;
        }
        // Serialized fields of the project's part of a type, base classes included (the stand-ins'
        // own types fill their fields themselves).
        internal static FieldInfo[] Serialized(Type t)
        {
            lock (s_fields)
            {
                if (s_fields.TryGetValue(t, out var r)) return r;
                var l = new List<FieldInfo>();
                for (var k = t; k != null && k != typeof(object) && k.Assembly != typeof(Object).Assembly; k = k.BaseType)
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerializedField(f)) l.Add(f);
                return s_fields[t] = l.ToArray();
            }
        }
        // Fields Instantiate copies: the serialized ones, and the state of the stand-in's own
        // components.
        static FieldInfo[] CopyFields(Type t)
        {
            lock (s_copyFields)
            {
                if (s_copyFields.TryGetValue(t, out var r)) return r;
                var l = new List<FieldInfo>();
                for (var k = t; k != null && k != typeof(object); k = k.BaseType)
                {
                    if (IsBookkeeping(k)) continue;
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsEngineType(k) ? !f.IsDefined(typeof(NonSerializedAttribute), false) : IsSerializedField(f)) l.Add(f);
                }
                return s_copyFields[t] = l.ToArray();
            }
        }
        internal static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal) && !typeof(Object).IsAssignableFrom(t);
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        internal static object New(Type t) { try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); } }
        static string FieldName(string n) { int i = n.IndexOf('>'); return n.StartsWith("<") && i > 0 ? n.Substring(1, i - 1) : n; }

        // strings "", lists/arrays empty, [Serializable] classes new (as Unity's serializer leaves
        // a new object)
        internal static void BasicFill(object target) => FillObject(target, null, 0, false);
        internal static void Fill(Component c) { if (c.m_filled) return; c.m_filled = true; FillObject(c, c.m_go, 0, true); }
        internal static void FillObject(object target, GameObject owner, int depth, bool full)
        {
            foreach (var f in Serialized(target.GetType()))
            {
                if (f.FieldType.IsValueType) continue;
                var current = f.GetValue(target);
                // A [Serializable] object already there (made by a field initializer or the basic
                // fill) gets its own fields filled.
                if (current != null && full && depth < MaxNest && IsSerializableClass(current.GetType())) FillObject(current, owner, depth + 1, full);
                if (current != null) continue;
                object v;
                try { v = Make(f.FieldType, FieldName(f.Name), owner, depth, full); }
                catch (Exception e) { Debug.LogException(e); continue; }
                if (v != null) f.SetValue(target, v);
            }
        }
        static object Make(Type t, string name, GameObject owner, int depth, bool full)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (IsList(t)) return Activator.CreateInstance(t);
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return t.IsAbstract ? null : New(t);
            if (typeof(Object).IsAssignableFrom(t)) return full ? MakeObject(t, name, owner, depth) : null;
            if (IsSerializableClass(t) && depth < MaxNest) { var o = New(t); FillObject(o, owner, depth + 1, full); return o; }
            return null;
        }
        // An abstract engine component (LayoutGroup, Graphic, Collider …) stands for its first
        // concrete engine subtype by name.
        static readonly Dictionary<Type, Type> s_concrete = new Dictionary<Type, Type>();
        static Type Concrete(Type t)
        {
            if (!t.IsAbstract || !IsEngineType(t) || !typeof(Component).IsAssignableFrom(t)) return t;
            lock (s_concrete)
            {
                if (!s_concrete.TryGetValue(t, out var c))
                    s_concrete[t] = c = t.Assembly.GetTypes().Where(k => k.IsPublic && !k.IsAbstract && t.IsAssignableFrom(k)).OrderBy(k => k.Name).FirstOrDefault() ?? t;
                return c;
            }
        }
        /// <summary>
        /// Unity leaves an object reference field that nothing was assigned to equal to null, but
        /// this stub fills it when the full fill is asked for. It puts in a made-up object: a child
        /// GameObject, a prefab asset, a ScriptableObject or a blank asset. This goes on to at most
        /// MaxDepth levels below the owner, and a deeper field stays null.
        /// </summary>
        static object MakeObject(Type t, string name, GameObject owner, int depth)
        {
            if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            t = Concrete(t);
            if (t.IsAbstract || t.IsInterface || t == typeof(Object) || t == typeof(ScriptableObject)) return null;
            int d = (owner?.m_depth ?? depth) + 1;
            if (d > MaxDepth) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return Assets.CreateScriptable(t, null, true, name, d);
            if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return Assets.Blank(t, name);
            bool prefab = owner == null || name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            var go = prefab ? Assets.CreatePrefab(name, true) : NewChild(owner, name);
            // A prefab asset is a root of its own: its content is filled, from depth 0, when it is
            // instantiated.
            go.m_depth = prefab ? 0 : d;
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Transform) || t == typeof(RectTransform)) return go.m_transform;
            return go.AddComponent(t);
        }
        static GameObject NewChild(GameObject owner, string name)
        {
            GameObject go;
            Scenes.s_detachedMode++;
            try { go = new GameObject(name, true); } finally { Scenes.s_detachedMode--; }
            go.m_content = true; go.m_placeholder = true;
            var t = go.m_transform; t.m_parent = owner.m_transform; owner.m_transform.m_children.Add(t);
            return go;
        }
        // Fills a prefab hierarchy before it is cloned, breadth first, so the clone carries its
        // placeholders.
        internal static void FillTree(GameObject root)
        {
            for (int round = 0; round <= MaxDepth + 1; round++)
            {
                var todo = root.GetComponentsInChildren<MonoBehaviour>(true).Where(m => !m.m_filled && m.m_go.m_content).ToList();
                if (todo.Count == 0) return;
                foreach (var m in todo) Fill(m);
            }
        }
        // After JSON reading: no null strings, lists or [Serializable] objects anywhere in the
        // tree.
        internal static void Normalize(object o, int depth = 0)
        {
            if (o == null || depth > 10) return;
            foreach (var f in Serialized(o.GetType()))
            {
                var v = f.GetValue(o);
                if (v == null) { if (!f.FieldType.IsValueType) { var n = Make(f.FieldType, f.Name, null, depth, false); if (n != null) f.SetValue(o, n); v = n; } }
                if (v == null || v is string || v is Object) continue;
                if (v is IList list) { foreach (var e in list) if (e != null && IsSerializableClass(e.GetType())) Normalize(e, depth + 1); }
                else if (IsSerializableClass(v.GetType())) Normalize(v, depth + 1);
            }
        }

        // ---------- copying (Instantiate) ----------
        internal static void Copy(object src, object dst, Dictionary<object, object> map)
        {
            if (src is ISerializationCallbackReceiver r) Runtime.Guard(r.OnBeforeSerialize);
            foreach (var f in CopyFields(src.GetType()))
                if (TryCopy(f.GetValue(src), f.FieldType, map, 0, out var v)) f.SetValue(dst, v);
            if (dst is ISerializationCallbackReceiver r2) Runtime.Guard(r2.OnAfterDeserialize);
        }
        static bool TryCopy(object v, Type ft, Dictionary<object, object> map, int depth, out object result)
        {
            result = null;
            if (typeof(Object).IsAssignableFrom(ft)) { result = v != null && map.TryGetValue(v, out var m) ? m : v; return true; }
            if (ft.IsValueType || ft == typeof(string)) { result = v; return true; }
            if (typeof(Delegate).IsAssignableFrom(ft)) return false;
            if (typeof(UnityEventBase).IsAssignableFrom(ft)) { result = ((UnityEventBase)v)?.Clone(o => map.TryGetValue(o, out var m) ? (Object)m : o); return true; }
            if (depth > 10) return false;
            if (ft.IsArray && ft.GetArrayRank() == 1)
            {
                if (v == null) return true;
                var a = (Array)v; var et = ft.GetElementType(); var n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) { if (!TryCopy(a.GetValue(i), et, map, depth + 1, out var e)) return false; n.SetValue(e, i); }
                result = n; return true;
            }
            if (IsList(ft))
            {
                if (v == null) return true;
                var et = ft.GetGenericArguments()[0]; var n = (IList)Activator.CreateInstance(ft);
                foreach (var x in (IList)v) { if (!TryCopy(x, et, map, depth + 1, out var e)) return false; n.Add(e); }
                result = n; return true;
            }
            if (IsSerializableClass(ft) || (v != null && IsSerializableClass(v.GetType()) && ft.IsAssignableFrom(v.GetType())))
            {
                if (v == null) return true;
                var n = New(v.GetType());
                if (v is ISerializationCallbackReceiver r) Runtime.Guard(r.OnBeforeSerialize);
                foreach (var f in CopyFields(v.GetType())) if (TryCopy(f.GetValue(v), f.FieldType, map, depth + 1, out var e)) f.SetValue(n, e);
                if (n is ISerializationCallbackReceiver r2) Runtime.Guard(r2.OnAfterDeserialize);
                result = n; return true;
            }
            return false;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original is null || original.m_destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so) return Assets.CloneScriptable(so);
            var srcGo = original as GameObject ?? (original as Component)?.m_go;
            if (srcGo is null)
            {
                var o = (Object)Placeholders.New(original.GetType());
                Placeholders.Copy(original, o, new Dictionary<object, object>());
                o.name = original.name + "(Clone)";
                return o;
            }
            if (srcGo.IsPrefabAsset) Placeholders.FillTree(srcGo);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            Scenes.s_detachedMode++;
            try { clone = CloneGo(srcGo, null, map); } finally { Scenes.s_detachedMode--; }
            foreach (var kv in map.ToArray()) if (kv.Key is Component c && !(c is Transform)) Placeholders.Copy(c, kv.Value, map);
            clone.name = srcGo.name + "(Clone)";

            var st = srcGo.m_transform; var ct = clone.m_transform;
            if (parent is object && !parent.m_destroyed) { ct.m_parent = parent; parent.m_children.Add(ct); }
            else Scenes.AddRoot(clone, Scenes.s_loading ?? Scenes.s_active);
            if (pos.HasValue) { ct.position = pos.Value; ct.rotation = rot ?? Quaternion.identity; }
            else if (parent is null || worldStays) { ct.position = st.position; ct.rotation = st.rotation; }
            var scene = clone.Root.m_scene;
            if (scene != null && scene.suspended) { clone.m_content = true; foreach (var c in clone.GetComponentsInChildren<Component>(true)) scene.pending.Add(c); }
            else if (clone.Live) Runtime.Activate(clone);
            return (Object)map[original];
        }
        static GameObject CloneGo(GameObject src, GameObject parent, Dictionary<object, object> map)
        {
            var st = src.m_transform;
            var go = new GameObject(src.name, st is RectTransform)
            { m_activeSelf = src.m_activeSelf, tag = src.tag, layer = src.layer, m_content = src.m_content, m_placeholder = src.m_placeholder, m_depth = src.m_depth };
            var t = go.m_transform;
            t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
            if (st is RectTransform sr && t is RectTransform tr) { tr.m_anchorMin = sr.m_anchorMin; tr.m_anchorMax = sr.m_anchorMax; tr.m_pivot = sr.m_pivot; tr.m_sizeDelta = sr.m_sizeDelta; }
            map[src] = go; map[st] = t;
            if (parent != null) { t.m_parent = parent.m_transform; parent.m_transform.m_children.Add(t); }
            foreach (var c in src.m_components)
            {
                if (c is Transform) continue;
                var n = (Component)Placeholders.New(c.GetType());
                n.m_go = go; n.m_enabled = c.m_enabled; n.m_filled = c.m_filled;
                go.m_components.Add(n);
                map[c] = n;
            }
            foreach (var ch in st.m_children) CloneGo(ch.m_go, go, map);
            return go;
        }
    }

    // Assets the stand-in creates: prefab assets, ScriptableObjects, blank sprites/clips/materials.
    internal static class Assets
    {
        static readonly List<GameObject> s_prefabs = new List<GameObject>();
        static readonly List<ScriptableObject> s_scriptables = new List<ScriptableObject>();
        internal static IEnumerable<GameObject> Prefabs() => s_prefabs.Where(p => !p.m_destroyed).ToArray();
        internal static IEnumerable<ScriptableObject> Scriptables() => s_scriptables.ToArray();

        internal static GameObject CreatePrefab(string name, bool placeholder, params Type[] components)
        {
            Scenes.s_prefabMode++;
            try
            {
                var go = new GameObject(name, placeholder) { m_placeholder = placeholder };
                foreach (var t in components) go.AddComponent(t);
                s_prefabs.Add(go);
                return go;
            }
            finally { Scenes.s_prefabMode--; }
        }
        internal static ScriptableObject CreateScriptable(Type t, Action<ScriptableObject> set, bool content, string name = null, int depth = 0, string json = null)
        {
            if (t.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
            var so = (ScriptableObject)Placeholders.New(t);
            so.name = name ?? "";
            if (!string.IsNullOrWhiteSpace(json)) JsonUtility.FromJsonOverwrite(json, so);
            Placeholders.FillObject(so, null, depth, content);
            set?.Invoke(so);
            s_scriptables.Add(so);
            Wake(so);
            return so;
        }
        static void Wake(ScriptableObject so)
        {
            var m = Messages.For(so.GetType());
            so.m_awoken = true; Runtime.Call(so, m.Awake);
            if (so.m_destroyed) return;
            so.m_enabledCalled = true; Runtime.Call(so, m.OnEnable);
        }
        internal static ScriptableObject CloneScriptable(ScriptableObject so)
        {
            var n = (ScriptableObject)Placeholders.New(so.GetType());
            Placeholders.Copy(so, n, new Dictionary<object, object>());
            n.name = so.name + "(Clone)";
            s_scriptables.Add(n);
            Wake(n);
            return n;
        }
        internal static void DestroyScriptable(ScriptableObject so)
        {
            var m = Messages.For(so.GetType());
            if (so.m_enabledCalled) { so.m_enabledCalled = false; Runtime.Call(so, m.OnDisable); }
            if (so.m_awoken) Runtime.Call(so, m.OnDestroy);
            so.m_destroyed = true;
            s_scriptables.Remove(so);
        }
        internal static Object Blank(Type t, string name)
        {
            if (t.IsAbstract || t.IsInterface) return null;
            var o = t == typeof(Sprite) ? Sprite.Blank() : (Object)Placeholders.New(t);
            o.name = name;
            return o;
        }
        internal static void Reset()
        {
            foreach (var so in s_scriptables.ToArray()) DestroyScriptable(so);
            foreach (var p in s_prefabs) Mark(p.m_transform);
            s_prefabs.Clear(); s_scriptables.Clear();
            Resources.s_cache.Clear();
            AssetBundle.UnloadAllAssetBundles(true);
            static void Mark(Transform t) { foreach (var ch in t.m_children) Mark(ch); foreach (var c in t.m_go.m_components) c.m_destroyed = true; t.m_go.m_destroyed = true; }
        }
    }

    // Data files standing for assets: a file becomes the asset type asked for.
    internal static class AssetFiles
    {
        static readonly string[] Text = { ".json", ".txt", ".bytes", ".csv", ".xml", ".yaml", ".html", ".htm", ".md" };
        static readonly string[] Image = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".gif", ".bmp", ".exr" };
        static readonly string[] Audio = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
        internal static string Find(string root, string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            var dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            var file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) { dir = FindDirIgnoreCase(root, Path.GetDirectoryName(path)); if (dir == null) return null; }
            string ci = null;
            foreach (var f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                var n = Path.GetFileNameWithoutExtension(f); var full = Path.GetFileName(f);
                if (n == file || full == file) return f;
                if (ci == null && (string.Equals(n, file, StringComparison.OrdinalIgnoreCase) || string.Equals(full, file, StringComparison.OrdinalIgnoreCase))) ci = f;
            }
            return ci;
        }
        static string FindDirIgnoreCase(string root, string rel)
        {
            var cur = root;
            foreach (var part in (rel ?? "").Split('/', '\\'))
            {
                if (part.Length == 0) continue;
                if (!Directory.Exists(cur)) return null;
                cur = Directory.GetDirectories(cur).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (cur == null) return null;
            }
            return cur;
        }
        internal static IEnumerable<string> All(string dir) => Directory.Exists(dir)
            ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal)
            : Enumerable.Empty<string>();
        static Type DefaultType(string ext)
        {
            if (Text.Contains(ext) || ext == ".asset") return typeof(TextAsset);
            if (Image.Contains(ext)) return typeof(Texture2D);
            if (Audio.Contains(ext)) return typeof(AudioClip);
            switch (ext)
            {
                case ".mat": return typeof(Material);
                case ".controller": case ".overridecontroller": return typeof(RuntimeAnimatorController);
                case ".anim": return typeof(AnimationClip);
                case ".ttf": case ".otf": case ".fontsettings": return typeof(Font);
                case ".spriteatlas": return typeof(U2D.SpriteAtlas);
                default: return typeof(GameObject);
            }
        }
        // Whether LoadAll of type t picks this file up.
        internal static bool Fits(string file, Type t)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            if (t == typeof(Object)) return true;
            if (t == typeof(TextAsset)) return Text.Contains(ext) || ext == ".asset";
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return ext == ".json" || ext == ".asset" || ext == ".txt";
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) return DefaultType(ext) == typeof(GameObject);
            if (t == typeof(Sprite) || typeof(Texture).IsAssignableFrom(t)) return Image.Contains(ext);
            return t.IsAssignableFrom(DefaultType(ext));
        }
        internal static Object Get(string file, Type t, Dictionary<(string, Type), Object> cache)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            if (t == typeof(Object)) t = DefaultType(ext);
            bool go = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t.IsInterface;
            var key = (file, go ? typeof(GameObject) : t);
            if (!cache.TryGetValue(key, out var o) || o == null) cache[key] = o = Make(file, go ? typeof(GameObject) : t);
            if (go && o is GameObject p) return t == typeof(GameObject) ? p : p.GetComponent(t);
            return o;
        }
        static Object Make(string file, Type t)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            if (t == typeof(TextAsset)) return TextAsset.FromFile(file, name);
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return Assets.CreateScriptable(t, null, true, name, 0, File.ReadAllText(file));
            if (t == typeof(GameObject)) return Assets.CreatePrefab(name, true);
            return Assets.Blank(t, name);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset => m_asset;
    }
    public class AssetBundleRequest : ResourceRequest
    {
        internal Object[] m_all;
        public Object[] allAssets => m_all ?? (m_asset != null ? new[] { m_asset } : new Object[0]);
    }
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_bundle;
        public AssetBundle assetBundle => m_bundle;
    }

    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
        /// <summary>
        /// Unity loads from Resources folders packed into the build. This stub reads loose files
        /// from a Resources folder under the application's base directory, and each file's
        /// extension picks the asset type it becomes.
        /// </summary>
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        // Prefab content the host gives a Resources path (EngineLoop.RegisterPrefab); other prefab
        // files load as blank placeholders.
        internal static readonly Dictionary<string, Func<GameObject>> s_content = new Dictionary<string, Func<GameObject>>();
        // The content the host gives another asset file (EngineLoop.RegisterAsset), e.g. an
        // animator controller.
        internal static readonly Dictionary<string, Func<Object>> s_assets = new Dictionary<string, Func<Object>>();
        public static Object Load(string path, Type systemTypeInstance)
        {
            var f = AssetFiles.Find(Root, path);
            if (f == null) return null;
            var t = systemTypeInstance;
            if (s_assets.TryGetValue((path ?? "").Replace('\\', '/').Trim('/'), out var make))
            {
                if (!s_cache.TryGetValue((f, typeof(Object)), out var a) || a == null) s_cache[(f, typeof(Object))] = a = make();
                return t.IsInstanceOfType(a) ? a : null;
            }
            if (!s_content.TryGetValue((path ?? "").Replace('\\', '/').Trim('/'), out var build) || !(t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
                return AssetFiles.Get(f, t, s_cache);
            if (!s_cache.TryGetValue((f, typeof(GameObject)), out var o) || o == null) s_cache[(f, typeof(GameObject))] = o = build();
            return typeof(Component).IsAssignableFrom(t) ? ((GameObject)o).GetComponent(t) : o;
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).OfType<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var dir = Path.Combine(Root, (path ?? "").Replace('\\', '/').Trim('/'));
            // Each file as Load gives it (a prefab the host gave content has it).
            return AssetFiles.All(dir).Where(f => AssetFiles.Fits(f, systemTypeInstance))
                .Select(f => Load(Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/'), systemTypeInstance)).Where(o => o != null).ToArray();
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// Unity loads the asset in the background, but here it is loaded at once, before the
        /// request is returned. The request is only queued so that it reports on the next frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { var r = new ResourceRequest { m_asset = Load(path, type) }; Scenes.s_nextFrame.Add(r); return r; }
        /// <summary>
        /// Here this only drops the cache entries that hold the asset, so the next Load of that
        /// path makes a new object. The asset object itself is not marked destroyed.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { foreach (var k in s_cache.Where(kv => kv.Value == (object)assetToUnload).Select(kv => kv.Key).ToList()) s_cache.Remove(k); }
        /// <summary>
        /// Unity unloads the assets that nothing references any more. This stub frees nothing and
        /// only returns an operation queued for the next frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); Scenes.s_nextFrame.Add(op); return op; }
        public static Object[] FindObjectsOfTypeAll(Type type) => Scenes.FindObjects(type, true, true).ToArray();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Scenes.FindObjects(typeof(T), true, true).OfType<T>().ToArray();
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();
        internal string m_dir;
        string[] m_files;
        readonly Dictionary<(string, Type), Object> m_cache = new Dictionary<(string, Type), Object>();
        AssetBundle() { }

        static string Resolve(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (Directory.Exists(path)) return Path.GetFullPath(path);
            var alt = Path.Combine(AppContext.BaseDirectory, "AssetBundles", Path.GetFileName(path.TrimEnd('/', '\\')));
            return Directory.Exists(alt) ? Path.GetFullPath(alt) : null;
        }
        public static AssetBundle LoadFromFile(string path) => LoadFromFile(path, 0, 0);
        /// <summary>
        /// Unlike Unity, which checks the crc and reads the archive from the given offset, this
        /// stub ignores both arguments. The path names a folder of loose files, either directly or
        /// under an AssetBundles folder beside the application. Loading the same folder again gives
        /// back the bundle already loaded, where Unity logs an error and returns null.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            var dir = Resolve(path);
            if (dir == null) { Debug.LogError($"Unable to open archive file: {path}"); return null; }
            var b = s_loaded.FirstOrDefault(x => x.m_dir == dir);
            if (b != null) return b;
            b = new AssetBundle { m_dir = dir, name = Path.GetFileName(dir.TrimEnd('/', '\\')) };
            s_loaded.Add(b);
            return b;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => LoadFromFileAsync(path, 0);
        /// <summary>
        /// The crc is ignored here as well, and the bundle is opened at once rather than in the
        /// background.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { var r = new AssetBundleCreateRequest { m_bundle = LoadFromFile(path) }; Scenes.s_nextFrame.Add(r); return r; }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in s_loaded.ToArray()) b.Unload(unloadAllObjects); }

        string[] Files => m_files ??= AssetFiles.All(m_dir).ToArray();
        string FindFile(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var key = name.Replace('\\', '/'); key = key.Substring(key.LastIndexOf('/') + 1);
            return Files.FirstOrDefault(f => string.Equals(Path.GetFileName(f), key, StringComparison.OrdinalIgnoreCase))
                ?? Files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), key, StringComparison.OrdinalIgnoreCase));
        }
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type) { var f = FindFile(name); return f == null ? null : AssetFiles.Get(f, type, m_cache); }
        public Object[] LoadAllAssets(Type type) => Files.Where(f => AssetFiles.Fits(f, type)).Select(f => AssetFiles.Get(f, type, m_cache)).Where(o => o != null).ToArray();
        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));
        /// <summary>
        /// Unlike Unity, the asset is loaded at once here; the request is only queued to complete
        /// on the next frame.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { var r = new AssetBundleRequest { m_asset = LoadAsset(name, type) }; Scenes.s_nextFrame.Add(r); return r; }
        public AssetBundleRequest LoadAllAssetsAsync<T>() => LoadAllAssetsAsync(typeof(T));
        public AssetBundleRequest LoadAllAssetsAsync(Type type) { var all = LoadAllAssets(type); var r = new AssetBundleRequest { m_all = all, m_asset = all.FirstOrDefault() }; Scenes.s_nextFrame.Add(r); return r; }
        public void Unload(bool unloadAllLoadedObjects)
        {
            s_loaded.Remove(this);
            // Unity's Unload(true) destroys every object loaded from the bundle. This stub marks
            // only cached objects that are neither GameObjects nor ScriptableObjects as destroyed,
            // so prefab and ScriptableObject assets stay usable.
            if (unloadAllLoadedObjects) foreach (var o in m_cache.Values) if (!(o is null) && !(o is GameObject) && !(o is ScriptableObject)) o.m_destroyed = true;
            m_cache.Clear();
            m_destroyed = true;
        }
    }
}
