// Stand-in for the Unity engine: scenes (SceneManager, Scene, AsyncOperation) over scenes the host
// registers by name
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        internal float m_progress;
        Action<AsyncOperation> m_completed;
        public bool isDone => m_done;
        public float progress => m_progress;
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (m_done) Runtime.Guard(() => value?.Invoke(this)); else m_completed += value; }
            remove { m_completed -= value; }
        }
        internal void Complete()
        {
            if (m_done) return;
            m_done = true; m_progress = 1f;
            var h = m_completed; m_completed = null;
            if (h != null) foreach (Action<AsyncOperation> d in h.GetInvocationList()) Runtime.Guard(() => d(this));
        }
    }

    internal sealed class SceneData
    {
        public string name; public int handle, buildIndex; public bool loaded, suspended;
        public readonly List<GameObject> roots = new List<GameObject>();
        public readonly List<Component> pending = new List<Component>();
    }

    internal static class Scenes
    {
        sealed class PendingOp { public bool unload; public string name; public SceneData target; public LoadSceneMode mode; public AsyncOperation op; }
        static readonly Dictionary<string, Action> s_registry = new Dictionary<string, Action>();
        static readonly List<string> s_order = new List<string>();
        static readonly List<PendingOp> s_ops = new List<PendingOp>();
        internal static readonly List<AsyncOperation> s_nextFrame = new List<AsyncOperation>();
        internal static readonly List<SceneData> s_loaded = new List<SceneData>();
        internal static SceneData s_active, s_ddol, s_loading;
        internal static int s_prefabMode, s_detachedMode;
        static int s_handles;
        static Scenes() => Reset();

        /// <summary>
        /// Scenes exist only as build callbacks that the host registers by name, and a scene's
        /// buildIndex is its registration order, whereas Unity loads scene assets listed in the
        /// build settings.
        /// </summary>
        internal static void Register(string name, Action build) { if (!s_registry.ContainsKey(name)) s_order.Add(name); s_registry[name] = build; }
        internal static void Reset()
        {
            s_loaded.Clear(); s_ops.Clear(); s_nextFrame.Clear(); s_loading = null; s_prefabMode = s_detachedMode = 0;
            s_ddol = new SceneData { name = "DontDestroyOnLoad", handle = ++s_handles, buildIndex = -1, loaded = true };
            // Before any load, the active scene is an empty scene with no name, whereas a Unity
            // player starts with the first build scene already loaded.
            s_active = new SceneData { name = "", handle = ++s_handles, buildIndex = -1, loaded = true };
            s_loaded.Add(s_active);
        }
        internal static void DestroyAll()
        {
            for (int round = 0; round < 8; round++)
            {
                bool any = false;
                foreach (var s in AllScenes()) foreach (var go in s.roots.ToArray()) { any = true; Runtime.DestroyNow(go); }
                Runtime.ProcessDestroyQueue(true);
                if (!any) break;
            }
        }
        static List<SceneData> AllScenes() { var l = new List<SceneData>(s_loaded); if (s_loading != null && !l.Contains(s_loading)) l.Add(s_loading); l.Add(s_ddol); return l; }

        // Where a new GameObject goes: a prefab asset, a detached clone being built, or the scene
        // being loaded/the active scene.
        internal static void PlaceNew(GameObject go)
        {
            if (s_prefabMode > 0) { go.m_prefab = true; go.m_content = true; return; }
            if (s_detachedMode > 0) return;
            var s = s_loading ?? s_active;
            AddRoot(go, s);
            if (s.suspended) go.m_content = true;
        }
        internal static void AddRoot(GameObject go, SceneData s) { go.m_scene = s; s.roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { go.m_scene?.roots.Remove(go); go.m_scene = null; go.m_prefab = false; }
        internal static List<GameObject> RootList(GameObject go) => go.m_scene?.roots;
        internal static int RootIndex(GameObject go) => go.m_scene != null ? go.m_scene.roots.IndexOf(go) : 0;

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_go;
            if (go is null || go.m_destroyed) return;
            if (go.m_transform.m_parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            if (go.m_scene == null || go.m_scene == s_ddol) return;
            RemoveRoot(go); AddRoot(go, s_ddol);
        }
        internal static void MoveToScene(GameObject go, SceneData s)
        {
            if (go.m_transform.m_parent != null) { Debug.LogError("Gameobject is not a root in a scene"); return; }
            if (s == null || !s.loaded) { Debug.LogError("Scene is not loaded"); return; }
            RemoveRoot(go); AddRoot(go, s);
        }

        internal static List<Object> FindObjects(Type type, bool includeInactive, bool includeAssets)
        {
            var l = new List<Object>();
            void Walk(GameObject go)
            {
                if (go.m_destroyed || (!includeInactive && !go.m_activeSelf)) return;
                if (type.IsInstanceOfType(go)) l.Add(go);
                foreach (var c in go.m_components) if (type.IsInstanceOfType(c)) l.Add(c);
                foreach (var ch in go.m_transform.m_children.ToArray()) Walk(ch.m_go);
            }
            foreach (var s in AllScenes()) foreach (var go in s.roots.ToArray()) Walk(go);
            if (includeAssets) foreach (var p in Assets.Prefabs()) Walk(p);
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(ScriptableObject)) || type.IsInterface)
                foreach (var so in Assets.Scriptables()) if (type.IsInstanceOfType(so)) l.Add(so);
            return l;
        }
        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            GameObject hit = null;
            bool Walk(GameObject go, bool isRoot)
            {
                if (go.m_destroyed || !go.m_activeSelf) return false;
                if ((!rooted || isRoot) && go.name == parts[0])
                {
                    var t = parts.Length == 1 ? go.m_transform : go.m_transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (t != null && t.m_go.activeInHierarchy) { hit = t.m_go; return true; }
                }
                if (rooted) return false;
                foreach (var ch in go.m_transform.m_children) if (Walk(ch.m_go, false)) return true;
                return false;
            }
            foreach (var s in AllScenes()) foreach (var go in s.roots.ToArray()) if (Walk(go, true)) return hit;
            return null;
        }

        // ---------- loading ----------
        internal static AsyncOperation Load(string name, LoadSceneMode mode)
        {
            if (name == null || !s_registry.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            s_ops.Add(new PendingOp { name = name, mode = mode, op = op });
            return op;
        }
        internal static AsyncOperation Unload(SceneData s)
        {
            if (s == null || !s.loaded || s == s_ddol) { Debug.LogError("Scene to unload is invalid"); return null; }
            var op = new AsyncOperation();
            s_ops.Add(new PendingOp { unload = true, target = s, op = op });
            return op;
        }
        internal static void Advance()
        {
            var simple = s_nextFrame.ToArray(); s_nextFrame.Clear();
            foreach (var op in simple) op.Complete();
            int n = s_ops.Count;
            for (int i = 0; i < n && s_ops.Count > 0; i++)
            {
                var p = s_ops[0];
                if (!p.unload && !p.op.allowSceneActivation) { p.op.m_progress = 0.9f; break; }
                s_ops.RemoveAt(0);
                if (p.unload)
                {
                    if (s_loaded.Count <= 1 && s_loaded.Contains(p.target)) Debug.LogWarning("Unloading the last loaded scene is not supported.");
                    else UnloadNow(p.target);
                    p.op.Complete();
                }
                else DoLoad(p);
            }
        }
        static void DoLoad(PendingOp p)
        {
            var s = new SceneData { name = p.name, handle = ++s_handles, buildIndex = s_order.IndexOf(p.name), loaded = true, suspended = true };
            var others = s_loaded.ToArray();
            s_loaded.Add(s);
            var prevLoading = s_loading; s_loading = s;
            try
            {
                if (p.mode == LoadSceneMode.Single) { SetActive(s); foreach (var o in others) UnloadNow(o); }
                try { s_registry[p.name](); } catch (Exception e) { Debug.LogException(e); }
                // objects made from here on (in the wakes) go to the active scene
                s_loading = prevLoading;
                // Placeholders of the scene content first (their objects join the scene), then the
                // wakes in creation order.
                for (int i = 0; i < s.pending.Count; i++) if (s.pending[i] is MonoBehaviour mb && !mb.m_destroyed && mb.m_go.m_content && !mb.m_filled) Placeholders.Fill(mb);
                s.suspended = false;
                var pend = s.pending.ToArray(); s.pending.Clear();
                foreach (var c in pend) if (!c.m_awoken && !c.m_destroyed && c.m_go.Live) Runtime.Wake(c);
            }
            finally { s.suspended = false; s_loading = prevLoading; }
            Time.s_levelLoad = Time.s_time;
            var scene = new Scene(s);
            var h = SceneManager.s_sceneLoaded;
            if (h != null) foreach (UnityAction<Scene, LoadSceneMode> d in h.GetInvocationList()) Runtime.Guard(() => d(scene, p.mode));
            p.op.Complete();
        }
        static void UnloadNow(SceneData s)
        {
            if (!s.loaded) return;
            for (int round = 0; round < 8 && s.roots.Count > 0; round++) foreach (var go in s.roots.ToArray()) Runtime.DestroyNow(go);
            s.loaded = false;
            s_loaded.Remove(s);
            if (s_active == s && s_loaded.Count > 0) SetActive(s_loaded[0]);
            var scene = new Scene(s);
            var h = SceneManager.s_sceneUnloaded;
            if (h != null) foreach (UnityAction<Scene> d in h.GetInvocationList()) Runtime.Guard(() => d(scene));
        }
        internal static void SetActive(SceneData s)
        {
            var old = s_active; s_active = s;
            if (old == s) return;
            var h = SceneManager.s_activeSceneChanged;
            if (h != null) foreach (UnityAction<Scene, Scene> d in h.GetInvocationList()) Runtime.Guard(() => d(new Scene(old), new Scene(s)));
        }
        internal static SceneData ByName(string name)
        {
            // Besides the plain name, only the assumed path Assets/Scenes/<name>.unity matches
            // here, whereas Unity compares against the scene asset's real path.
            foreach (var s in s_loaded) if (s.name == name || $"Assets/Scenes/{s.name}.unity" == name) return s;
            if (s_loading != null && s_loading.name == name) return s_loading;
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_data;
        internal Scene(SceneData data) { m_data = data; }
        public int handle => m_data?.handle ?? 0;
        public string name => m_data?.name;
        public bool isLoaded => m_data != null && m_data.loaded;
        public bool IsValid() => m_data != null;
        public GameObject[] GetRootGameObjects() => m_data == null ? new GameObject[0] : m_data.roots.ToArray();
        public static bool operator ==(Scene a, Scene b) => a.m_data == b.m_data;
        public static bool operator !=(Scene a, Scene b) => a.m_data != b.m_data;
        public bool Equals(Scene other) => m_data == other.m_data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public override string ToString() => name;
    }

    public class SceneManager
    {
        internal static UnityAction<Scene, LoadSceneMode> s_sceneLoaded;
        internal static UnityAction<Scene> s_sceneUnloaded;
        internal static UnityAction<Scene, Scene> s_activeSceneChanged;
        /// <summary>
        /// This stub has no public sceneUnloaded event, although Unity has one, so nothing outside
        /// the stub can add handlers to s_sceneUnloaded, which UnloadNow invokes.
        /// </summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded { add => s_sceneLoaded += value; remove => s_sceneLoaded -= value; }
        public static event UnityAction<Scene, Scene> activeSceneChanged { add => s_activeSceneChanged += value; remove => s_activeSceneChanged -= value; }
        internal static void ResetEvents() { s_sceneLoaded = null; s_sceneUnloaded = null; s_activeSceneChanged = null; }

        public static int sceneCount => Scenes.s_loaded.Count;
        public static Scene GetActiveScene() => new Scene(Scenes.s_active);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.m_data == Scenes.s_ddol) { Debug.LogError("SceneManager.SetActiveScene failed; scene is not loaded"); return false; }
            Scenes.SetActive(scene.m_data); return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(Scenes.s_loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(Scenes.ByName(name));
        public static void LoadScene(string sceneName) => Scenes.Load(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Scenes.Load(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Scenes.Load(sceneName, mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Scenes.Unload(Scenes.ByName(sceneName));
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => Scenes.MoveToScene(go, scene.m_data);
    }
}
