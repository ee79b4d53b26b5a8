// Stand-in for the Unity engine: UI components (Canvas, Graphic/Image/Text,
// Selectable/Button/Toggle/Slider/InputField/Dropdown, layout, ScrollRect) that hold their values
// and fire their events
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum TextAnchor { }
    public enum FontStyle { }
    public enum HorizontalWrapMode { }
    public enum VerticalWrapMode { }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
        // A root screen-space canvas covers the screen: its rect is the screen, its centre the
        // screen centre.
        internal override void OnEngineAdded()
        {
            if (transform.parent == null && transform is RectTransform rt)
            {
                rt.m_sizeDelta = new Vector2(Screen.width, Screen.height);
                rt.m_localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_color = Color.white;
        /// <summary>
        /// Only stores the alpha in a private color that no member reads, so nothing is drawn
        /// differently, unlike Unity, where the renderer's alpha changes how the graphic is drawn.
        /// </summary>
        public void SetAlpha(float alpha) => m_color.a = alpha;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize, resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    /// <summary>
    /// Text measuring without glyphs: each character is half the font size wide, a line is the font
    /// size high.
    /// </summary>
    public sealed class TextGenerator : IDisposable
    {
        public TextGenerator() { }
        static string Plain(string s) => System.Text.RegularExpressions.Regex.Replace(s ?? "", "<[^>]*>", "");
        static float Size(TextGenerationSettings s) => (s.fontSize > 0 ? s.fontSize : 14) * (s.scaleFactor > 0 ? s.scaleFactor : 1f);
        /// <summary>
        /// Width here is the longest line's character count times half the font size, e.g.
        /// "a&lt;b&gt;c&lt;/b&gt;\nxyz" at size 20 gives 3 × 20 × 0.5 = 30, and tags are stripped
        /// even when richText is off; Unity measures the font's glyphs instead.
        /// </summary>
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            float w = 0; foreach (var line in Plain(str).Split('\n')) w = Math.Max(w, line.Length * Size(settings) * 0.5f);
            return w / (settings.scaleFactor > 0 ? settings.scaleFactor : 1f);
        }
        public void Dispose() { }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (cam == null) { worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z); return true; }
            var ray = cam.ScreenPointToRay(screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            // Returns false only when the miss also leaves d at 0 (a ray parallel to the plane); a
            // plane behind the camera gives a negative d and still yields a point, whereas Unity
            // returns false whenever the raycast misses.
            if (!plane.Raycast(ray, out var d) && d == 0f) return false;
            worldPoint = ray.GetPoint(d); return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var w)) return false;
            localPoint = rect.InverseTransformPoint(w); return true;
        }
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
    }
    public interface ILayoutController { }
    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutIgnorer { }
    public interface IMeshModifier { }
    public interface IMaterialModifier { }
    public interface IMaskable { }
    public interface IClippable { }

    public struct ColorBlock : IEquatable<ColorBlock>
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f,
        };
        public bool Equals(ColorBlock o) => normalColor == o.normalColor && highlightedColor == o.highlightedColor && pressedColor == o.pressedColor && selectedColor == o.selectedColor && disabledColor == o.disabledColor && colorMultiplier == o.colorMultiplier && fadeDuration == o.fadeDuration;
        public override bool Equals(object o) => o is ColorBlock c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(normalColor, disabledColor, colorMultiplier);
    }
    public struct Navigation
    {
        public enum Mode { None = 0, Automatic = 3}
        public Mode mode { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => gameObject.Find(typeof(CanvasRenderer)) as CanvasRenderer ?? gameObject.AddComponent<CanvasRenderer>();
        /// <summary>
        /// These bodies are empty here, so nothing is re-measured or rebuilt; Unity resizes the
        /// graphic to its content and marks its layout, vertices or material for rebuild.
        /// </summary>
        public virtual void SetNativeSize() { }
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
    }

    public abstract class MaskableGraphic : Graphic, IMaskable, IClippable, IMaterialModifier
    {
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set { m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get; set; }
        public Sprite activeSprite => overrideSprite != null ? overrideSprite : sprite;
        /// <summary>
        /// The reference density is fixed at 100 here, so a 100-pixels-per-unit sprite gives 1,
        /// while Unity divides by the parent canvas's reference pixels per unit.
        /// </summary>
        public float pixelsPerUnit => activeSprite != null ? activeSprite.pixelsPerUnit / 100f : 1f;
        public override void SetNativeSize() { var s = activeSprite; if (s != null && rectTransform != null) { rectTransform.anchorMax = rectTransform.anchorMin; rectTransform.sizeDelta = s.rect.size / pixelsPerUnit; } }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get => m_Text; set { m_Text = value ?? ""; SetVerticesDirty(); } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public bool supportRichText { get; set; } = true;
        public TextAnchor alignment { get; set; }
        public bool alignByGeometry { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public float pixelsPerUnit => canvas != null ? canvas.scaleFactor : 1f;
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
        {
            font = font, color = color, fontSize = fontSize, lineSpacing = lineSpacing, richText = supportRichText, scaleFactor = pixelsPerUnit, fontStyle = fontStyle,
            textAnchor = alignment, alignByGeometry = alignByGeometry, resizeTextForBestFit = resizeTextForBestFit, resizeTextMinSize = resizeTextMinSize,
            resizeTextMaxSize = resizeTextMaxSize, updateBounds = false, verticalOverflow = verticalOverflow, horizontalOverflow = horizontalOverflow,
            generationExtents = extents, pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f), generateOutOfBounds = true,
        };
        public override string ToString() => m_Text;
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
    }
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }
    public class Outline : Shadow { }

    public class Mask : UIBehaviour, IMaterialModifier
    {
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler, IMoveHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        static readonly List<Selectable> s_all = new List<Selectable>();
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Graphic targetGraphic { get => m_TargetGraphic != null ? m_TargetGraphic : m_TargetGraphic = ContentGraphic(); set => m_TargetGraphic = value; }
        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }
        // Unwritten scene/prefab content: the graphic on the same object, a placeholder one when
        // the object is a placeholder.
        Graphic ContentGraphic() => m_go is null || !m_go.m_content ? null : m_go.Find(typeof(Graphic)) as Graphic ?? (m_go.m_placeholder && !m_go.m_destroyed ? m_go.AddComponent<Image>() : null);
        /// <summary>
        /// Colors are only stored and never applied to targetGraphic on enter, press or select,
        /// unlike Unity's color-tint transition.
        /// </summary>
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        protected bool isPointerInside { get; private set; }
        protected bool isPointerDown { get; private set; }
        protected bool hasSelection { get; private set; }
        internal override void OnEngineAdded() { if (m_TargetGraphic == null) m_TargetGraphic = gameObject.Find(typeof(Graphic)) as Graphic; }
        internal override void OnEngineEnable() { if (!s_all.Contains(this)) s_all.Add(this); }
        internal override void OnEngineDisable() { s_all.Remove(this); isPointerDown = false; isPointerInside = false; }
        // Interactable unless a CanvasGroup above says otherwise (up to one that ignores its
        // parents).
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.m_components)
                    if (c is CanvasGroup g && g.enabled) { if (!g.interactable) return false; if (g.ignoreParentGroups) return true; }
            return true;
        }
        public virtual void OnPointerDown(PointerEventData eventData) { if (eventData.button != PointerEventData.InputButton.Left) return; if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData); isPointerDown = true; }
        public virtual void OnPointerUp(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) isPointerDown = false; }
        public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;
        public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;
        public virtual void OnSelect(BaseEventData eventData) => hasSelection = true;
        public virtual void OnDeselect(BaseEventData eventData) => hasSelection = false;
        internal static void ResetAll() => s_all.Clear();
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        void Press() { if (!IsActive() || !IsInteractable()) return; m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button != PointerEventData.InputButton.Left) return; Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public Graphic graphic { get; set; }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && isActiveAndEnabled && m_Group.isActiveAndEnabled)
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)) { m_IsOn = true; m_Group.NotifyToggleOn(this, notify); }
            }
            if (graphic != null) graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
            if (notify) onValueChanged.Invoke(m_IsOn);
        }
        internal override void OnEngineEnable() { base.OnEngineEnable(); if (m_Group != null) m_Group.RegisterToggle(this); }
        internal override void OnEngineDisable() { base.OnEngineDisable(); if (m_Group != null) m_Group.UnregisterToggle(this); }
        void InternalToggle() { if (!IsActive() || !IsInteractable()) return; isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);
        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (var t in m_Toggles.ToArray()) if (t != toggle) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
        }
        public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);
        public void SetAllTogglesOff() => SetAllTogglesOff(true);
        public void SetAllTogglesOff(bool sendCallback)
        {
            bool old = allowSwitchOff; allowSwitchOff = true;
            try { foreach (var t in m_Toggles.ToArray()) if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
            finally { allowSwitchOff = old; }
        }
    }

    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }
        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
        /// <summary>
        /// The empty body leaves the value unchanged while dragging, whereas Unity moves the handle
        /// and sets the value from the pointer position.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] protected string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public int characterLimit { get; set; }
        public bool isFocused { get; private set; }
        public int caretPosition { get; set; }
        public string text { get => m_Text; set => SetText(value, true); }
        void SetText(string value, bool notify)
        {
            value ??= "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (m_Text == value) return;
            m_Text = value;
            if (textComponent != null) textComponent.text = value;
            if (placeholder != null) placeholder.enabled = value.Length == 0;
            caretPosition = value.Length;
            if (notify) m_OnValueChanged.Invoke(value);
        }
        public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }
        /// <summary>
        /// Ends editing: fires onEndEdit with the text, as Unity does when the field loses focus.
        /// </summary>
        public void DeactivateInputField() { if (!isFocused) return; isFocused = false; m_OnEndEdit.Invoke(m_Text); }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        /// <summary>
        /// Activates on any mouse button here, while Unity's input field ignores clicks other than
        /// the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }
        [Serializable] public class OptionDataList { [SerializeField] List<OptionData> m_Options = new List<OptionData>(); public List<OptionData> options { get => m_Options; set => m_Options = value; } }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [SerializeField] OptionDataList m_Options = new OptionDataList();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public bool IsExpanded { get; private set; }
        public List<OptionData> options { get => m_Options.options; set { m_Options.options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => Set(value, true); }
        void Set(int v, bool notify)
        {
            if (Application.isPlaying && (v == m_Value || options.Count == 0)) return;
            m_Value = Mathf.Clamp(v, 0, options.Count - 1);
            RefreshShownValue();
            if (notify) m_OnValueChanged.Invoke(m_Value);
        }
        public void RefreshShownValue()
        {
            var data = m_Value >= 0 && m_Value < options.Count ? options[m_Value] : new OptionData();
            if (captionText != null) captionText.text = data.text ?? "";
            if (captionImage != null) { captionImage.sprite = data.image; captionImage.enabled = data.image != null; }
        }
        public void AddOptions(List<string> options) { foreach (var s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
        /// <summary>
        /// Only the IsExpanded flag changes here; Unity also creates the option list objects and
        /// shows them under the dropdown.
        /// </summary>
        public void Show() { if (IsActive() && IsInteractable()) IsExpanded = true; }
        public void Hide() => IsExpanded = false;
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
    }

    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        public virtual float preferredWidth { get; set; } = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup
    {
        int m_ConstraintCount = 2;
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Math.Max(1, value); }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler, IInitializePotentialDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        Vector2 m_Normalized = new Vector2(0f, 1f);
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        /// <summary>
        /// Only the stored pair changes here and content never moves, while Unity derives the
        /// position from the content and viewport bounds and scrolls the content to match.
        /// </summary>
        public Vector2 normalizedPosition { get => m_Normalized; set { value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); if (value == m_Normalized) return; m_Normalized = value; onValueChanged.Invoke(value); } }
        public void StopMovement() => velocity = Vector2.zero;
        /// <summary>
        /// Adds the raw screen delta to the content position, with no left-button check, elasticity
        /// or clamping, unlike Unity, which works from local pointer positions within the viewport.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { if (content != null) content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f); }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Both methods do nothing here, whereas Unity recalculates or queues the layout of the
        /// given rect.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
