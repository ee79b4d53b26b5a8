// Stand-in for the Unity engine: UI components (Canvas, Graphic/Image/Text, Selectable/Button/Toggle/Slider/InputField/Dropdown, layout, ScrollRect) that hold their values and fire their events
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int renderOrder => sortingOrder;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas { get { Canvas r = this; for (var t = transform.parent; t != null; t = t.parent) { var c = t.gameObject.Find(typeof(Canvas)); if (c != null) r = (Canvas)c; } return r; } }
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        public static void ForceUpdateCanvases() { }
        // A root screen-space canvas covers the screen: its rect is the screen, its centre the screen centre.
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
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_color = Color.white;
        public bool cull { get; set; }
        public bool cullTransparentMesh { get; set; }
        public void SetColor(Color color) => m_color = color;
        public Color GetColor() => m_color;
        public void SetAlpha(float alpha) => m_color.a = alpha;
        public float GetAlpha() => m_color.a;
        public void Clear() { }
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

    /// <summary>Text measuring without glyphs: each character is half the font size wide, a line is the font size high.</summary>
    public sealed class TextGenerator : IDisposable
    {
        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }
        static string Plain(string s) => System.Text.RegularExpressions.Regex.Replace(s ?? "", "<[^>]*>", "");
        static float Size(TextGenerationSettings s) => (s.fontSize > 0 ? s.fontSize : 14) * (s.scaleFactor > 0 ? s.scaleFactor : 1f);
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            float w = 0; foreach (var line in Plain(str).Split('\n')) w = Math.Max(w, line.Length * Size(settings) * 0.5f);
            return w / (settings.scaleFactor > 0 ? settings.scaleFactor : 1f);
        }
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
            => Plain(str).Split('\n').Length * Size(settings) * (settings.lineSpacing > 0 ? settings.lineSpacing : 1f) / (settings.scaleFactor > 0 ? settings.scaleFactor : 1f);
        public int characterCount { get; private set; }
        public bool Populate(string str, TextGenerationSettings settings) { characterCount = Plain(str).Length; return true; }
        public void Dispose() { }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public Color color { get; set; } = Color.white;
        public bool richText { get; set; } = true;
    }
    public enum TextAlignment { Left, Center, Right }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (cam == null) { worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z); return true; }
            var ray = cam.ScreenPointToRay(screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out var d) && d == 0f) return false;
            worldPoint = ray.GetPoint(d); return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var w)) return false;
            localPoint = rect.InverseTransformPoint(w); return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
            => ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var p) && rect.rect.Contains(p);
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var corners = new Vector3[4]; var b = new Bounds(Vector3.zero, Vector3.zero); bool first = true;
            foreach (var rt in child.GetComponentsInChildren<RectTransform>())
            {
                rt.GetWorldCorners(corners);
                foreach (var c in corners) { var p = root.InverseTransformPoint(c); if (first) { b = new Bounds(p, Vector3.zero); first = false; } else b.Encapsulate(p); }
            }
            return b;
        }
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
    }
    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }
    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }
    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }
    public interface IMaskable { void RecalculateMasking(); }
    public interface IClippable { void RecalculateClipping(); }
    public sealed class VertexHelper : IDisposable { public int currentVertCount => 0; public void Clear() { } public void Dispose() { } }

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
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }
    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public virtual Material materialForRendering => material;
        public virtual Texture mainTexture => null;
        public static Material defaultGraphicMaterial => new Material((Shader)null) { name = "Default UI Material" };
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => gameObject.Find(typeof(CanvasRenderer)) as CanvasRenderer ?? gameObject.AddComponent<CanvasRenderer>();
        public int depth => -1;
        public virtual void SetNativeSize() { }
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => canvasRenderer.SetColor(targetColor);
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled;
    }
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender, MaxUpdateValue }

    public abstract class MaskableGraphic : Graphic, IMaskable, IClippable, IMaterialModifier
    {
        public bool maskable { get; set; } = true;
        public virtual void RecalculateMasking() { }
        public virtual void RecalculateClipping() { }
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
        public virtual void SetClipRect(Rect clipRect, bool validRect) { }
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set { m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get; set; }
        public Sprite activeSprite => overrideSprite != null ? overrideSprite : sprite;
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
        public bool fillCenter { get; set; } = true;
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }
        public bool useSpriteMesh { get; set; }
        public float pixelsPerUnitMultiplier { get; set; } = 1f;
        public float pixelsPerUnit => activeSprite != null ? activeSprite.pixelsPerUnit / 100f : 1f;
        public override Texture mainTexture => activeSprite != null ? activeSprite.texture : null;
        public bool hasBorder => false;
        public override void SetNativeSize() { var s = activeSprite; if (s != null && rectTransform != null) { rectTransform.anchorMax = rectTransform.anchorMin; rectTransform.sizeDelta = s.rect.size / pixelsPerUnit; } }
        public virtual float minWidth => 0f;
        public virtual float preferredWidth => activeSprite != null ? activeSprite.rect.width / pixelsPerUnit : 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float preferredHeight => activeSprite != null ? activeSprite.rect.height / pixelsPerUnit : 0f;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        public override Texture mainTexture => texture;
        public override void SetNativeSize() { if (texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height); }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_Text = "";
        TextGenerator m_generator;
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
        public TextGenerator cachedTextGenerator => m_generator ??= new TextGenerator();
        public TextGenerator cachedTextGeneratorForLayout => cachedTextGenerator;
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
        {
            font = font, color = color, fontSize = fontSize, lineSpacing = lineSpacing, richText = supportRichText, scaleFactor = pixelsPerUnit, fontStyle = fontStyle,
            textAnchor = alignment, alignByGeometry = alignByGeometry, resizeTextForBestFit = resizeTextForBestFit, resizeTextMinSize = resizeTextMinSize,
            resizeTextMaxSize = resizeTextMaxSize, updateBounds = false, verticalOverflow = verticalOverflow, horizontalOverflow = horizontalOverflow,
            generationExtents = extents, pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f), generateOutOfBounds = true,
        };
        public virtual float minWidth => 0f;
        public virtual float preferredWidth => cachedTextGenerator.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero));
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float preferredHeight => cachedTextGenerator.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(rectTransform != null ? rectTransform.rect.width : 0f, 0f)));
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public override string ToString() => m_Text;
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public virtual void ModifyMesh(Mesh mesh) { }
        public virtual void ModifyMesh(VertexHelper vh) { }
        protected Graphic graphic => GetComponent<Graphic>();
    }
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
        public bool useGraphicAlpha { get; set; } = true;
    }
    public class Outline : Shadow { }
    public class PositionAsUV1 : BaseMeshEffect { }

    public class Mask : UIBehaviour, IMaterialModifier
    {
        public bool showMaskGraphic { get; set; } = true;
        public Graphic graphic => GetComponent<Graphic>();
        public RectTransform rectTransform => transform as RectTransform;
        public virtual bool MaskEnabled() => IsActive() && graphic != null;
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
    }
    public class RectMask2D : UIBehaviour
    {
        public Vector4 padding { get; set; }
        public Rect canvasRect => (transform as RectTransform).rect;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler, IMoveHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        static readonly List<Selectable> s_all = new List<Selectable>();
        public static Selectable[] allSelectablesArray => s_all.ToArray();
        public static int allSelectableCount => s_all.Count;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Graphic targetGraphic { get => m_TargetGraphic != null ? m_TargetGraphic : m_TargetGraphic = ContentGraphic(); set => m_TargetGraphic = value; }
        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }
        // Unwritten scene/prefab content: the graphic on the same object, a placeholder one when the object is a placeholder.
        Graphic ContentGraphic() => m_go is null || !m_go.m_content ? null : m_go.Find(typeof(Graphic)) as Graphic ?? (m_go.m_placeholder && !m_go.m_destroyed ? m_go.AddComponent<Image>() : null);
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public SpriteState spriteState { get; set; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public Animator animator => GetComponent<Animator>();
        protected bool isPointerInside { get; private set; }
        protected bool isPointerDown { get; private set; }
        protected bool hasSelection { get; private set; }
        internal override void OnEngineAdded() { if (m_TargetGraphic == null) m_TargetGraphic = gameObject.Find(typeof(Graphic)) as Graphic; }
        internal override void OnEngineEnable() { if (!s_all.Contains(this)) s_all.Add(this); }
        internal override void OnEngineDisable() { s_all.Remove(this); isPointerDown = false; isPointerInside = false; }
        // Interactable unless a CanvasGroup above says otherwise (up to one that ignores its parents).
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
        public virtual void OnMove(AxisEventData eventData) { }
        public virtual void Select() { if (EventSystem.current != null && !EventSystem.current.alreadySelecting) EventSystem.current.SetSelectedGameObject(gameObject); }
        public Selectable FindSelectableOnLeft() => null;
        public Selectable FindSelectableOnRight() => null;
        public Selectable FindSelectableOnUp() => null;
        public Selectable FindSelectableOnDown() => null;
        internal static void ResetAll() => s_all.Clear();
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        void Press() { if (!IsActive() || !IsInteractable()) return; m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button != PointerEventData.InputButton.Left) return; Press(); }
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None, Fade }
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleTransition toggleTransition { get; set; } = ToggleTransition.Fade;
        public Graphic graphic { get; set; }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group
        {
            get => m_Group;
            set { if (m_Group != null) m_Group.UnregisterToggle(this); m_Group = value; if (value != null && isActiveAndEnabled) { value.RegisterToggle(this); if (m_IsOn) value.NotifyToggleOn(this); } }
        }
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
        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);
        public void NotifyToggleOn(Toggle toggle) => NotifyToggleOn(toggle, true);
        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (var t in m_Toggles.ToArray()) if (t != toggle) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
        }
        public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => m_Toggles.FindAll(t => t.isOn);
        public Toggle GetFirstActiveToggle() => m_Toggles.Find(t => t.isOn);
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
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value, true); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }
        public float normalizedValue { get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        float m_Value;
        public float size { get; set; } = 0.2f;
        public int numberOfSteps { get; set; }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float value { get => m_Value; set { var v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); } }
        public void SetValueWithoutNotify(float input) => m_Value = Mathf.Clamp01(input);
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] protected string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public OnValidateInput onValidateInput { get; set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public InputType inputType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public TouchScreenKeyboardType keyboardType { get; set; }
        public int characterLimit { get; set; }
        public bool readOnly { get; set; }
        public bool multiLine => lineType != LineType.SingleLine;
        public bool isFocused { get; private set; }
        public int caretPosition { get; set; }
        public bool shouldHideMobileInput { get; set; }
        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);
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
        /// <summary>Ends editing: fires onEndEdit with the text, as Unity does when the field loses focus.</summary>
        public void DeactivateInputField() { if (!isFocused) return; isFocused = false; m_OnEndEdit.Invoke(m_Text); }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
        public virtual void OnSubmit(BaseEventData eventData) { if (isFocused) DeactivateInputField(); else ActivateInputField(); }
        public void ForceLabelUpdate() { if (textComponent != null) textComponent.text = m_Text; }
        public void MoveTextEnd(bool shift) => caretPosition = m_Text.Length;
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
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }
        [Serializable] public class OptionDataList { [SerializeField] List<OptionData> m_Options = new List<OptionData>(); public List<OptionData> options { get => m_Options; set => m_Options = value; } }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [SerializeField] OptionDataList m_Options = new OptionDataList();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        public RectTransform template { get; set; }
        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public Text itemText { get; set; }
        public Image itemImage { get; set; }
        public float alphaFadeSpeed { get; set; } = 0.15f;
        public bool IsExpanded { get; private set; }
        public List<OptionData> options { get => m_Options.options; set { m_Options.options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);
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
        public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (var s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (var s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void Show() { if (IsActive() && IsInteractable()) IsExpanded = true; }
        public void Hide() => IsExpanded = false;
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();
    }
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        public virtual bool ignoreLayout { get; set; }
        public virtual float minWidth { get; set; } = -1f;
        public virtual float minHeight { get; set; } = -1f;
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
        public virtual float flexibleWidth { get; set; } = -1f;
        public virtual float flexibleHeight { get; set; } = -1f;
        public virtual int layoutPriority { get; set; } = 1;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
        protected RectTransform rectTransform => transform as RectTransform;
        protected List<RectTransform> rectChildren
        {
            get { var l = new List<RectTransform>(); foreach (Transform t in transform) if (t is RectTransform r && t.gameObject.activeInHierarchy && !(t.gameObject.Find(typeof(ILayoutIgnorer)) is ILayoutIgnorer i && i.ignoreLayout)) l.Add(r); return l; }
        }
        public virtual float minWidth => padding.horizontal;
        public virtual float preferredWidth => padding.horizontal;
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => padding.vertical;
        public virtual float preferredHeight => padding.vertical;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
        public bool childScaleWidth { get; set; }
        public bool childScaleHeight { get; set; }
        public bool reverseArrangement { get; set; }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        int m_ConstraintCount = 2;
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Math.Max(1, value); }
    }
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
    public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1f;
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
    }
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }
        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler, IInitializePotentialDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        Vector2 m_Normalized = new Vector2(0f, 1f);
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 normalizedPosition { get => m_Normalized; set { value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); if (value == m_Normalized) return; m_Normalized = value; onValueChanged.Invoke(value); } }
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => normalizedPosition = new Vector2(value, m_Normalized.y); }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => normalizedPosition = new Vector2(m_Normalized.x, value); }
        public void StopMovement() => velocity = Vector2.zero;
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { if (content != null) content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f); }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData data) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => velocity = Vector2.zero;
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
    public static class LayoutUtility
    {
        static float Max(RectTransform rect, Func<ILayoutElement, float> pick, float dflt)
        {
            if (rect == null) return 0f; float v = dflt;
            foreach (var c in rect.gameObject.m_components) if (c is ILayoutElement e && (!(c is Behaviour b) || b.isActiveAndEnabled)) v = Math.Max(v, pick(e));
            return v;
        }
        public static float GetPreferredWidth(RectTransform rect) => Max(rect, e => e.preferredWidth, 0f);
        public static float GetPreferredHeight(RectTransform rect) => Max(rect, e => e.preferredHeight, 0f);
        public static float GetMinWidth(RectTransform rect) => Max(rect, e => e.minWidth, 0f);
        public static float GetMinHeight(RectTransform rect) => Max(rect, e => e.minHeight, 0f);
        public static float GetFlexibleWidth(RectTransform rect) => Max(rect, e => e.flexibleWidth, 0f);
        public static float GetFlexibleHeight(RectTransform rect) => Max(rect, e => e.flexibleHeight, 0f);
    }
}
