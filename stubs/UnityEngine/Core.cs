// Stand-in for the Unity engine: Object (destroyed equals null), GameObject, Component, Transform
// and RectTransform
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }
    /// <summary>
    /// Only Self is defined here, while Unity's Space also has World, so the World branches of both
    /// Rotate overloads that take a Space cannot be chosen through this enum.
    /// </summary>
    public enum Space { Self }

    public class Object
    {
        static int s_nextId;
        [NonSerialized] internal readonly int m_id = ++s_nextId;
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name = "";
        [NonSerialized] HideFlags m_hideFlags;

        public string name { get => GetName(); set => SetName(value ?? ""); }
        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) => m_name = value;
        public HideFlags hideFlags { get => m_hideFlags; set => m_hideFlags = value; }
        public int GetInstanceID() => m_id;
        public override int GetHashCode() => m_id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_destroyed;
        public override string ToString() => $"{name} ({GetType().FullName})";

        static bool IsNull(Object o) => o is null || o.m_destroyed;
        public static bool operator ==(Object x, Object y) { bool xn = IsNull(x), yn = IsNull(y); return xn || yn ? xn && yn : ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, position, rotation);

        public static void Destroy(Object obj) => Runtime.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Runtime.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Runtime.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => Scenes.DontDestroyOnLoad(target);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type type, bool includeInactive) { foreach (var o in Scenes.FindObjects(type, includeInactive, false)) return o; return null; }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object { var l = new List<T>(); foreach (var o in Scenes.FindObjects(typeof(T), includeInactive, false)) l.Add((T)o); return l.ToArray(); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal SceneData m_scene;      // meaningful on roots only
        [NonSerialized] internal bool m_prefab;          // root of (or part of) a prefab asset
        // scene/prefab content: placeholders are filled in
        [NonSerialized] internal bool m_content;
        [NonSerialized] internal bool m_placeholder;     // answers GetComponent<T>() with a new T
        [NonSerialized] internal int m_depth;            // placeholder nesting depth
        [NonSerialized] internal bool m_dying;
        /// <summary>
        /// Any string is stored as a tag here, and CompareTag below is a plain string comparison;
        /// Unity rejects a tag that is not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored, where Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_go = this;
            m_components.Add(m_transform);
            Scenes.PlaceNew(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        public Scene scene => new Scene(Root.m_scene);
        internal GameObject Root { get { var t = m_transform; while (t.m_parent != null) t = t.m_parent; return t.m_go; } }
        internal bool IsPrefabAsset => Root.m_prefab;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy { get { for (var t = m_transform; t != null; t = t.m_parent) if (!t.m_go.m_activeSelf) return false; return true; } }
        // Active, in a scene, and that scene is not holding back its wakes (while it is being
        // built).
        internal bool Live { get { var t = m_transform; while (true) { if (!t.m_go.m_activeSelf) return false; if (t.m_parent == null) break; t = t.m_parent; } var s = t.m_go.m_scene; return s != null && !s.suspended; } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            bool was = Live; m_activeSelf = value; bool now = Live;
            if (was != now) Runtime.ActivationChanged(this, now);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => Runtime.AddComponent(this, componentType);

        internal Component Find(Type t) { foreach (var c in m_components) if (t.IsInstanceOfType(c)) return c; return null; }
        /// <summary>
        /// On a placeholder object a missing concrete Component type is added and returned, so
        /// GetComponent, GetComponentInChildren and GetComponentInParent can create components
        /// here; Unity's lookups never add a component and give null instead.
        /// </summary>
        internal Component FindOrPlaceholder(Type t)
        {
            var c = Find(t);
            if (c == null && m_placeholder && !m_destroyed && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface) c = AddComponent(t);
            return c;
        }
        public T GetComponent<T>() => (T)(object)FindOrPlaceholder(typeof(T));
        public Component GetComponent(Type type) => FindOrPlaceholder(type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { var l = new List<T>(); Collect(this, typeof(T), l); return l.ToArray(); }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var c = FindInChildren(m_transform, type, includeInactive);
            if (c == null && m_placeholder && (includeInactive || activeInHierarchy)) c = FindOrPlaceholder(type);
            return c;
        }
        static Component FindInChildren(Transform t, Type type, bool inactive)
        {
            if (!inactive && !t.m_go.activeInHierarchy) return null;
            var c = t.m_go.Find(type); if (c != null) return c;
            foreach (var ch in t.m_children) { if (!inactive && !ch.m_go.m_activeSelf) continue; c = FindInChildren(ch, type, inactive); if (c != null) return c; }
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); CollectChildren(m_transform, typeof(T), l, includeInactive); return l.ToArray(); }
        static void CollectChildren<T>(Transform t, Type type, List<T> l, bool inactive)
        {
            if (!inactive && !t.m_go.activeInHierarchy) return;
            Collect(t.m_go, type, l);
            foreach (var ch in t.m_children.ToArray()) CollectChildren(ch, type, l, inactive);
        }
        static void Collect<T>(GameObject go, Type type, List<T> l) { foreach (var c in go.m_components) if (type.IsInstanceOfType(c)) l.Add((T)(object)c); }
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = m_transform; t != null; t = t.m_parent) { if (!includeInactive && !t.m_go.activeInHierarchy) continue; var c = t.m_go.Find(type); if (c != null) return c; }
            return m_placeholder ? FindOrPlaceholder(type) : null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            for (var t = m_transform; t != null; t = t.m_parent) if (includeInactive || t.m_go.activeInHierarchy) Collect(t.m_go, typeof(T), l);
            return l.ToArray();
        }
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Runtime.SendMessage(this, methodName, value, options);

        public static GameObject Find(string name) => Scenes.FindGameObject(name);
    }

    /// <summary>
    /// Only RequireReceiver is defined, unlike Unity, which also has DontRequireReceiver.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver}

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_go;
        [NonSerialized] internal bool m_enabled = true, m_awoken, m_enabledCalled, m_started, m_filled;
        internal override string GetName() => m_go != null ? m_go.name : base.GetName();
        internal override void SetName(string value) { if (m_go != null) m_go.name = value; else base.SetName(value); }
        public GameObject gameObject => m_go;
        public Transform transform => m_go?.m_transform;
        public string tag { get => m_go.tag; set => m_go.tag = value; }
        public bool CompareTag(string tag) => m_go.tag == tag;
        internal bool ActiveAndEnabled => m_enabled && !m_destroyed && m_go.Live;

        // Engine hooks for the stand-in's own components.
        internal virtual void OnEngineAdded() { }
        internal virtual void OnEngineEnable() { }
        internal virtual void OnEngineDisable() { }
        internal virtual void OnEngineDestroy() { }

        public T GetComponent<T>() => m_go.GetComponent<T>();
        public Component GetComponent(Type type) => m_go.GetComponent(type);
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>(false);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_go.SendMessage(methodName, value, options);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Vector3 m_localPosition;
        [NonSerialized] internal Quaternion m_localRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 m_localScale = Vector3.one;
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        internal Transform() { }

        public bool hasChanged { get; set; }
        public Vector3 localPosition { get => m_localPosition; set { m_localPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get => m_localRotation; set { m_localRotation = Quaternion.Normalize(value); hasChanged = true; } }
        public Vector3 localScale { get => m_localScale; set { m_localScale = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p) { var w = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition; return m_parent == null ? w : m_parent.TransformPoint(w); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent != null) p = m_parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x != 0 ? a.x / s.x : 0, s.y != 0 ? a.y / s.y : 0, s.z != 0 ? a.z / s.z : 0);
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo) { var q = Quaternion.Euler(eulers); if (relativeTo == Space.Self) localRotation = m_localRotation * q; else rotation = q * rotation; }
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo) { if (relativeTo == Space.Self) localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis); else rotation = Quaternion.AngleAxis(angle, axis) * rotation; }

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform p, bool worldPositionStays) => Runtime.SetParent(this, p, worldPositionStays);
        public bool IsChildOf(Transform parent) { for (var t = this; t != null; t = t.m_parent) if (t == parent) return true; return false; }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.m_children) if (c.m_go.name == part) { next = c; break; }
                if (next == null) return null; t = next;
            }
            return t;
        }
        public int GetSiblingIndex() => m_parent != null ? m_parent.m_children.IndexOf(this) : Scenes.RootIndex(m_go);
        public void SetSiblingIndex(int index)
        {
            if (m_parent != null) { var ch = m_parent.m_children; ch.Remove(this); ch.Insert(Mathf.Clamp(index, 0, ch.Count), this); return; }
            var list = Scenes.RootList(m_go); if (list == null) return;
            list.Remove(m_go); list.Insert(Mathf.Clamp(index, 0, list.Count), m_go);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        [NonSerialized] internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f), m_pivot = new Vector2(0.5f, 0.5f), m_sizeDelta = new Vector2(100f, 100f);

        Vector2 ParentSize => m_parent is RectTransform p ? p.rect.size : Vector2.zero;
        Vector2 AnchorReference
        {
            get
            {
                if (!(m_parent is RectTransform p)) return Vector2.zero;
                var r = p.rect; var a = m_anchorMin + Vector2.Scale(m_anchorMax - m_anchorMin, m_pivot);
                return new Vector2(r.x + r.width * a.x, r.y + r.height * a.y);
            }
        }
        public Rect rect { get { var s = Vector2.Scale(ParentSize, m_anchorMax - m_anchorMin) + m_sizeDelta; return new Rect(-m_pivot.x * s.x, -m_pivot.y * s.y, s.x, s.y); } }
        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorReference;
            set { var r = AnchorReference; localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }
        public Vector2 anchorMin { get => m_anchorMin; set { var a = anchoredPosition; m_anchorMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get => m_anchorMax; set { var a = anchoredPosition; m_anchorMax = value; anchoredPosition = a; } }
        public Vector2 pivot { get => m_pivot; set => m_pivot = value; }
        public Vector2 sizeDelta { get => m_sizeDelta; set => m_sizeDelta = value; }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis; var s = m_sizeDelta; s[i] = size - ParentSize[i] * (m_anchorMax[i] - m_anchorMin[i]); m_sizeDelta = s;
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray) { GetLocalCorners(fourCornersArray); for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]); }
    }
}
