// Stand-in for the Unity engine: UnityEvent/UnityAction (with the editor's persistent listeners)
// and the EventSystems pointer interfaces, event data and ExecuteEvents
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_calls = new List<Delegate>();
        // The listeners set in the editor (a prefab's or scene's): called first, kept by
        // RemoveAllListeners, copied by Instantiate.
        [NonSerialized] internal List<Delegate> m_persistent = new List<Delegate>();
        internal void Add(Delegate d) { if (d != null) (m_calls ??= new List<Delegate>()).Add(d); }
        internal Delegate[] Calls => (m_persistent ?? new List<Delegate>()).Concat(m_calls ?? new List<Delegate>()).ToArray();
        public void RemoveAllListeners() => m_calls?.Clear();
        /// <summary>
        /// A copy for an Instantiate: the editor's listeners, each on the clone's copy of its
        /// target object.
        /// </summary>
        internal UnityEventBase Clone(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in m_persistent ?? new List<Delegate>())
                copy.m_persistent.Add(d.Target is Object o ? Delegate.CreateDelegate(d.GetType(), remap(o), d.Method) : d);
            return copy;
        }
        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => m_calls?.Remove(call);
        public void Invoke() { foreach (UnityAction d in Calls) d(); }
    }
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Calls) d(arg0); }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>
    /// The editor's way to wire an event in a prefab or scene (the host builds them): a listener
    /// that stays with copies.
    /// </summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => (unityEvent.m_persistent ??= new List<Delegate>()).Add(call);
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    /// <summary>
    /// This and the other handler interfaces here with empty bodies declare no method, unlike
    /// Unity, where each declares its callback (OnInitializePotentialDrag, OnBeginDrag, OnEndDrag,
    /// OnScroll, OnMove, OnSubmit, OnCancel).
    /// </summary>
    public interface IInitializePotentialDragHandler : IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { }
    public interface IScrollHandler : IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { }
    public interface ISubmitHandler : IEventSystemHandler { }
    public interface ICancelHandler : IEventSystemHandler { }

    /// <summary>
    /// Empty here; Unity's AbstractEventData has used, Use() and Reset().
    /// </summary>
    public abstract class AbstractEventData
    {
    }
    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public EventSystem eventSystem { get; }
    }
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public Vector2 screenPosition;
    }
    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only Left is defined; Unity also has Right and Middle.
        /// </summary>
        public enum InputButton { Left = 0}
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerClick { get; set; }
        GameObject m_press;
        public GameObject pointerPress { get => m_press; set { if (m_press != value) { lastPress = m_press; m_press = value; } } }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public InputButton button { get; set; }
        public override string ToString() => $"<b>Position</b>: {position}\n<b>pointerPress</b>: {pointerPress}";
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        static T P<T>(BaseEventData d) where T : BaseEventData => d as T;
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(P<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(P<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(P<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(P<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(P<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(P<PointerEventData>(d));
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);

        // Handlers on an object: components implementing T that are active and enabled
        // (non-Behaviours always count).
        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var l = new List<T>();
            if (go == null || !go.activeInHierarchy) return l;
            foreach (var c in go.m_components.ToArray()) if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) l.Add(h);
            return l;
        }
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var hs = Handlers<T>(target);
            foreach (var h in hs) { try { functor(h, eventData); } catch (Exception e) { Debug.LogException(e); } }
            return hs.Count > 0;
        }
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }
        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent) if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
        protected virtual void OnValidate() { }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_current;
        public static EventSystem current { get => s_current != null ? s_current : null; set => s_current = value; }
        public GameObject currentSelectedGameObject { get; private set; }
        public bool alreadySelecting { get; private set; }
        protected override void OnEnable() { base.OnEnable(); if (s_current == null) s_current = this; }
        /// <summary>
        /// Only one current system is tracked: disabling it sets current to null, while Unity keeps
        /// a list of enabled EventSystems and falls back to the next one.
        /// </summary>
        protected override void OnDisable() { if (s_current == (object)this) s_current = null; base.OnDisable(); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A nested call made while a selection is in progress returns silently here; Unity
            // logs an error for it.
            if (alreadySelecting || selected == currentSelectedGameObject) return;
            alreadySelecting = true;
            try
            {
                ExecuteEvents.Execute(currentSelectedGameObject, pointer, ExecuteEvents.deselectHandler);
                currentSelectedGameObject = selected;
                ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            }
            finally { alreadySelecting = false; }
        }
        /// <summary>
        /// True while a UI click by the host is in progress and during the frame after it.
        /// </summary>
        public bool IsPointerOverGameObject() => Pointer.OverUI;
        /// <summary>
        /// Both overloads ignore any raycast and the pointerId and answer from the host's last
        /// click, unlike Unity, which asks the input module whether that pointer is over a UI
        /// object.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => Pointer.OverUI;
        internal static void Reset() => s_current = null;
    }
    public abstract class BaseInputModule : UIBehaviour
    {
    }
    public abstract class PointerInputModule : BaseInputModule { }
    /// <summary>
    /// Does no input handling here; Unity's module reads the mouse each frame, while here the
    /// Pointer class below sends the events when the host calls it.
    /// </summary>
    public class StandaloneInputModule : PointerInputModule { }
}

namespace UnityEngine
{
    using UnityEngine.EventSystems;

    // The host's UI click, and its mouse over UI objects: pointer enter/exit, down, up, click and
    // drag sent as Unity's input module sends them.
    internal static class Pointer
    {
        internal static GameObject s_last;
        static int s_overUntil = -1;
        // The UI object the mouse is over, the one its left button pressed, the drag handler there.
        static GameObject s_enter, s_press, s_drag;
        static bool s_dragging;
        static PointerEventData s_data;
        internal static bool OverUI => Time.frameCount <= s_overUntil;
        internal static void Reset() { s_last = s_enter = s_press = s_drag = null; s_data = null; s_dragging = false; s_overUntil = -1; EventSystem.Reset(); }
        internal static void Click(GameObject target)
        {
            if (target is null || target.m_destroyed || !target.activeInHierarchy) { Debug.LogWarning($"Click: '{target?.name}' is not an active object"); return; }
            // Enter, down, up, click and exit all follow within this one call, where Unity's input
            // module spreads them over the frames of a real press and release.
            s_last = target; s_overUntil = Time.frameCount + 1;
            Move(null);
            var pos = (Vector2)Input.ScreenPointOf(target);
            Input.MouseMove(pos);
            var hit = new RaycastResult { gameObject = target, screenPosition = pos };
            var data = new PointerEventData(EventSystem.current)
            {
                position = pos, pressPosition = pos, button = PointerEventData.InputButton.Left, pointerId = -1, eligibleForClick = true,
                clickCount = 1, clickTime = Time.unscaledTime, pointerCurrentRaycast = hit, pointerPressRaycast = hit, pointerEnter = target,
            };
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
            var press = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerPress = press ?? clickHandler;
            data.rawPointerPress = target;
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (clickHandler != null && data.pointerPress == clickHandler && data.eligibleForClick) { data.pointerClick = clickHandler; ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler); }
            data.pointerPress = null;
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerExitHandler);
        }

        // The mouse moves onto an object (a scene object or none counts as no UI object): exit to
        // the objects it leaves, enter to those it comes into (up to their common parent); while
        // the left button is held on a UI object, each move sends a drag to its drag handler (at
        // the first, a pressed object that is not that handler gets pointer-up and no click).
        internal static void Move(GameObject target)
        {
            if (!(target is null) && (target.m_destroyed || !(target.m_transform is RectTransform))) target = null;
            var data = s_data ??= new PointerEventData(EventSystem.current) { pointerId = -1, button = PointerEventData.InputButton.Left };
            var pos = (Vector2)Input.mousePosition;
            data.delta = pos - data.position;
            data.position = pos;
            var left = Chain(s_enter);
            var come = Chain(target);
            foreach (var go in left.Except(come)) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
            s_enter = target;
            data.pointerEnter = target;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = pos };
            foreach (var go in come.Except(left)) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
            // A drag starts on any non-zero move, and no initialize-potential-drag, begin-drag,
            // end-drag or drop events are sent, where Unity's input module waits for the
            // EventSystem's drag threshold and sends those events too.
            if (s_drag == null || data.delta == Vector2.zero) return;
            if (!s_dragging)
            {
                s_dragging = true;
                if (s_press != s_drag) { ExecuteEvents.Execute(s_press, data, ExecuteEvents.pointerUpHandler); s_press = data.pointerPress = null; }
            }

            ExecuteEvents.Execute(s_drag, data, ExecuteEvents.dragHandler);
        }

        static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go == null ? null : go.m_transform; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }

        // The mouse button pressed where the mouse is put (on the object): the left one sends
        // pointer-down and makes the object the pressed one (its down handler, else its click
        // handler) and its drag handler the dragged one.
        internal static void Down(GameObject target, int button)
        {
            Move(target);
            if (button != 0 || s_enter == null) return;
            var data = s_data;
            data.pressPosition = data.position;
            var press = ExecuteEvents.ExecuteHierarchy(s_enter, data, ExecuteEvents.pointerDownHandler);
            s_press = data.pointerPress = press ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(s_enter);
            data.rawPointerPress = s_enter;
            s_drag = ExecuteEvents.GetEventHandler<IDragHandler>(s_enter);
            s_dragging = false;
        }

        // The mouse button released: pointer-up to the pressed object, a click when the mouse is
        // still over its click handler.
        internal static void Up()
        {
            var data = s_data;
            if (data == null) return;
            ExecuteEvents.Execute(s_press, data, ExecuteEvents.pointerUpHandler);
            var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(s_enter);
            if (s_press != null && s_press == click) { data.pointerClick = click; ExecuteEvents.Execute(click, data, ExecuteEvents.pointerClickHandler); }
            s_press = s_drag = data.pointerPress = null;
            s_dragging = false;
        }
    }
}
