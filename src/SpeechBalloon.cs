/*
 * Screen-space speech balloon that follows a character's head or neck, grows in from 0.4 scale,
 * flips to stay inside a safe zone and hides after a set time. Init must supply the character
 * before Show, because OnEnable, Update and DecideInitialMode read its anchor points. Show hides
 * any current balloon, picks flip modes from the measured text width and then enables the
 * component; Update then grows, follows, flips, clamps and counts down. Hide leads to
 * OnHideCompleted, which deactivates the balloon and runs the caller's callback. Flips negate the
 * scale of both the balloon and its Text, so the text is never mirrored.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Zenject;
using UI = UnityEngine.UI;
using SerializeField = UnityEngine.SerializeField;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using Collections = System.Collections;

public class SpeechBalloon : MonoBehaviour
{
	#region Zenject
	[Inject] com.calnero.sounds.SoundManager _soundManager = null;
	[Inject] CutsceneSignal _cutsceneSignal = null;
	[Inject] CutsceneManager _cutsceneManager = null;
	#endregion

	#region Unity Instpector Fields
	[SerializeField] bool LogEnable = default(bool);
	[SerializeField] CanvasGroup CanvasGroup = default(CanvasGroup);
	[SerializeField] Rect SafeZone = default(Rect);
	[SerializeField] Vector2 BottomLeftSafeZoneOffset = default(Vector2);
	[SerializeField] Vector2 TopRightSafeZoneOffset = default(Vector2);
	[SerializeField] UI.Text Text = default(UI.Text);
	[SerializeField] UI.LayoutElement LayoutElementOfText = default(UI.LayoutElement);
	[SerializeField] bool KeepOnScreen = default(bool);
	/// <summary>
	/// Shared by every balloon and built once, in the first Awake, from that balloon's Text
	/// settings; scaleFactor 1 keeps measured widths in unscaled units.
	/// </summary>
	static TextGenerator TextGenerator;
	static TextGenerationSettings TextGenerationSettings;
	#endregion

	#region Fields
	Action _callback;
	CharacterControl _character;
	Camera _camera;
	/// <summary>
	/// Hides Component.transform with the cached RectTransform, so the code below reads
	/// anchoredPosition and sizeDelta directly.
	/// </summary>
	RectTransform transform;
	/// <summary>
	/// Top mode anchors at HeadEndPoint with a positive y scale; otherwise the balloon anchors at
	/// NeckPoint and is flipped vertically.
	/// </summary>
	bool _topMode = true;
	bool _rightMode = true;
	bool _growing;
	/// <summary>
	/// Seconds left before Update hides the balloon; float.MaxValue when Show gets no positive
	/// duration.
	/// </summary>
	float _duration;
	/// <summary>
	/// Set only after subscribing, so OnDestroy unsubscribes only if Start ran.
	/// </summary>
	bool _listeningCutsceneSignal;
	#endregion

	#region Unity Debug Fields
	[SerializeField] string DebugText = "...";
	[SerializeField] float DebugDuration = 5F;
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		this.transform = base.transform as RectTransform;
		this._camera = SceneResourceHolder.Instance.GetMainCamera();
		// Starts hidden and disabled at 0.4 scale; Start, and so the first RefreshSafeZone, runs
		// only once the component is first enabled.
		gameObject.SetActive(false);
		transform.localScale = 0.4F * Vector3.one;
		enabled = false;
		if (TextGenerator == null)
		{
			TextGenerator = new TextGenerator();
			TextGenerationSettings = Text.GetGenerationSettings(Vector2.zero);
			TextGenerationSettings.scaleFactor = 1;
		}
	}

	void OnEnable()
	{
		// Snaps to the anchor the moment Show enables the component, so the balloon does not glide
		// in from its previous spot.
		var target = this._topMode ? this._character.HeadEndPoint.position : this._character.NeckPoint.position;
		this.transform.position = this._camera.WorldToScreenPoint(target);
	}

	/// <summary>
	/// Returns this so a caller can chain Init and Show.
	/// </summary>
	public SpeechBalloon Init(CharacterControl character)
	{
		this._character = character;
		return this;
	}

	void Start()
	{
		_cutsceneSignal.Listen(this.OnCutscene);
		_listeningCutsceneSignal = true;
		RefreshSafeZone();
	}

	void Update()
	{
		if (_growing)
		{
			// Each axis grows by 3 per second away from zero, keeping its flip sign: from 0.4 the
			// size passes 1 after about 0.2 seconds.
			transform.localScale += new Vector3(Mathf.Sign(transform.localScale.x), Mathf.Sign(transform.localScale.y), 1) * Time.deltaTime * 3;
		}
		// Past 1 the scale snaps to exactly ±1 and the show sound plays; the size then stays at 1,
		// so this does not fire again until the next Show.
		if (Math.Abs(transform.localScale.x) > 1)
		{
			this._growing = false;
			transform.localScale = new Vector3(Mathf.Sign(transform.localScale.x), Mathf.Sign(transform.localScale.y), 1);
			this.OnShowCompleted();
		}
		var target = this._topMode ? this._character.HeadEndPoint.position : this._character.NeckPoint.position;
		// Moves halfway to the anchor's screen point each frame, easing after a moving character.
		transform.position = Vector3.Lerp(transform.position, _camera.WorldToScreenPoint(target), 0.5F);
		float posx = transform.anchoredPosition.x;
		float posy = transform.anchoredPosition.y;
		// Flips left when position plus width passes SafeZone.width, and right when position minus
		// width falls below SafeZone.x.
		if (posx + transform.sizeDelta.x > SafeZone.width)
		{
			SetRightMode(false);
		}
		else if (posx - transform.sizeDelta.x < SafeZone.x)
		{
			SetRightMode(true);
		}
		// The 75-unit margin stops the vertical mode toggling every frame: with a 1000 limit and
		// 200 height it flips down above y 800 and back up only at y 725 or lower.
		if (posy + transform.sizeDelta.y > SafeZone.height)
		{
			SetTopMode(false);
		}
		else if (posy + transform.sizeDelta.y + 75f <= SafeZone.height)
		{
			SetTopMode(true);
		}
		// With KeepOnScreen the anchor is clamped into the safe zone, using width and height as
		// the upper limits.
		if (KeepOnScreen)
		{
			if (posx > SafeZone.width)
			{
				posx = SafeZone.width;
			}
			else if (posx < SafeZone.x)
			{
				posx = SafeZone.x;
			}
			if (posy > SafeZone.height)
			{
				posy = SafeZone.height;
			}
			else if (posy < SafeZone.y)
			{
				posy = SafeZone.y;
			}
		}
		transform.anchoredPosition = new Vector2(posx, posy);
		_duration -= Time.deltaTime;
		if (_duration < 0)
		{
			Hide();
		}
	}
	#endregion

	#region Public Methods
	public void Show(string text, float duration = 0F, Action callback = null)
	{
		// Hiding first finishes any balloon already shown, running its callback before the new
		// text replaces it.
		this.Hide();
		this._growing = true;
		if (duration > 0)
		{
			this._duration = duration;
		}
		else
		{
			// A zero or negative duration keeps the balloon up until Hide is called.
			this._duration = float.MaxValue;
		}
		this._callback = callback;
		Text.text = text;
		// Modes are chosen before activation, so OnEnable snaps straight to the chosen anchor.
		this.DecideInitialMode(text);
		gameObject.SetActive(true);
		// Rebuilt now so sizeDelta already fits the new text when Update runs its edge tests.
		UI.LayoutRebuilder.ForceRebuildLayoutImmediate(transform);
		enabled = true;
	}

	[NaughtyAttributes.Button]
	public void Hide()
	{
		// Acts only while enabled, so repeated calls run the callback once.
		if (enabled)
		{
			this._growing = false;
			enabled = false;
			if (this._growing)
			{
				this.OnShowCompleted();
			}
			this.OnHideCompleted();
		}
	}

	void OnShowCompleted()
	{
		_soundManager.PlaySound("11", false);
	}

	void OnHideCompleted()
	{
		gameObject.SetActive(false);
		// Resets the size to 0.4 but keeps the flip signs, so the next Show grows from the same
		// start in the current orientation.
		transform.localScale = new Vector3(Mathf.Sign(transform.localScale.x) * 0.4f, Mathf.Sign(transform.localScale.y) * 0.4f, 1);
		if (this._callback != null)
		{
			this._callback();
		}
	}
	#endregion

	#region Logic
	void DecideInitialMode(string text)
	{
		// Placement is tested from the midpoint between head and neck, before either anchor is
		// chosen.
		var target = (this._character.HeadEndPoint.position + this._character.NeckPoint.position) / 2;
		transform.position = _camera.WorldToScreenPoint(target);
		// Text wider than 400 is capped and wraps at a 400 layout width; narrower text uses its
		// own width (-1). With 30 padding, a 520-wide text counts as 430.
		float w = TextGenerator.GetPreferredWidth(text, TextGenerationSettings);
		LayoutElementOfText.preferredWidth = w > 400 ? 400 : -1;
		w = w > 400 ? 400 : w;
		w += 30; // left + right padding
		if (transform.position.x + w > SafeZone.width)
		{
			SetRightMode(false);
		}
		else if (transform.position.x - w < SafeZone.x)
		{
			SetRightMode(true);
		}
		// Height is a fixed estimate of 200 units, as the layout is rebuilt only later in Show;
		// the 75-unit margin matches Update.
		if (transform.position.y + 200 > SafeZone.height)
		{
			SetTopMode(false);
		}
		else if (transform.position.y + 200 + 75 <= SafeZone.height)
		{
			SetTopMode(true);
		}
		target = this._topMode ? this._character.HeadEndPoint.position : this._character.NeckPoint.position;
		transform.position = _camera.WorldToScreenPoint(target);
	}

	void SetRightMode(bool value)
	{
		// Negates the balloon's x scale and the Text's too; the child's two negations cancel, so
		// glyphs stay readable. Size is kept, so this also works mid-growth.
		_rightMode = value;
		if (value)
		{
			transform.localScale = new Vector3(Math.Abs(transform.localScale.x), transform.localScale.y, 1);
			Text.transform.localScale = new Vector3(Math.Abs(Text.transform.localScale.x), Text.transform.localScale.y, 1);
		}
		else
		{
			transform.localScale = new Vector3(-Math.Abs(transform.localScale.x), transform.localScale.y, 1);
			Text.transform.localScale = new Vector3(-Math.Abs(Text.transform.localScale.x), Text.transform.localScale.y, 1);
		}
	}

	void SetTopMode(bool value)
	{
		// Same scheme as SetRightMode, on the y axis.
		_topMode = value;
		if (value)
		{
			transform.localScale = new Vector3(transform.localScale.x, Math.Abs(transform.localScale.y), 1);
			Text.transform.localScale = new Vector3(Text.transform.localScale.x, Math.Abs(Text.transform.localScale.y), 1);
		}
		else
		{
			transform.localScale = new Vector3(transform.localScale.x, -Math.Abs(transform.localScale.y), 1);
			Text.transform.localScale = new Vector3(Text.transform.localScale.x, -Math.Abs(Text.transform.localScale.y), 1);
		}
	}

	void OnCutscene(bool obj)
	{
		// The signal's value is ignored; any cutscene signal recomputes the safe zone.
		this.RefreshSafeZone();
	}

	[NaughtyAttributes.Button]
	void RefreshSafeZone()
	{
		// Outside cutscenes the parent rect is inset: a 1080x1920 parent with offsets (20,40) and
		// (20,100) gives origin (20,40), size 1060x1820; during a cutscene the whole parent rect
		// is used.
		if (!_cutsceneManager.IsAnyCutsceneRunning())
		{
			SafeZone = new Rect(BottomLeftSafeZoneOffset, (transform.parent as RectTransform).rect.size - TopRightSafeZoneOffset);
		}
		else
		{
			SafeZone = new Rect(Vector2.zero, (transform.parent as RectTransform).rect.size);
		}
	}

	public void SetImageAlpha(float value)
	{
		// Fades the whole balloon through its CanvasGroup.
		CanvasGroup.alpha = value;
	}
	#endregion

	#region Event Handlers
	void OnDestroy()
	{
		if (_listeningCutsceneSignal)
		{
			_cutsceneSignal.Unlisten(OnCutscene);
		}
	}
	#endregion

	#region Unity Debug Methods
	[NaughtyAttributes.Button("Show")]
	void DebugShow()
	{
		// Inspector button that shows DebugText for DebugDuration seconds.
		this.Show(DebugText, DebugDuration);
	}

	[NaughtyAttributes.Button("RotateVertical")]
	void DebugTopMode()
	{
		this.SetTopMode(!this._topMode);
	}

	[NaughtyAttributes.Button("RotateHorrizontal")]
	void DebugRightMode()
	{
		this.SetRightMode(!this._rightMode);
	}

	[NaughtyAttributes.Button]
	void SmallTest()
	{
		// Sets short text directly, without Show, to check the unwrapped layout.
		LayoutElementOfText.preferredWidth = -1;
		Text.text = "...";
	}

	[NaughtyAttributes.Button]
	void BigTest()
	{
		// Sets long text with the 400 width cap, as DecideInitialMode does for wide text.
		LayoutElementOfText.preferredWidth = 400;
		Text.text = "Reference site about Lorem Ipsum, giving information on its origins, as well as a random Lipsum generator.";
	}
	#endregion

	/// <summary>
	/// Calls are left out of builds without UNITY_EDITOR, and print only when LogEnable is set.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	void Log(string str)
	{
		if (LogEnable)
		{
			Debug.LogFormat("{0} speech balloon {1}.", this._character, str);
		}
	}
}
