/*
 * Turns HUD show and hide requests from popups and signals into keyed locks, with one
 * ActionKeyCounter per HUD region or mode. Each counter is built with a callback that forwards a
 * bool to Hud or to this object's transform. Start publishes this instance as
 * SceneResourceHolder.Hud, which is how popups reach it, and subscribes to the cutscene and
 * skin-selection signals; OnDestroy reverses both. A caller releases with the same key it locked
 * with, e.g. IntroPopup hides and shows with "IntroPopup".
 */
using UnityEngine;
using Zenject;

public class HudController : MonoBehaviour
{
	[Inject] private CutsceneSignal _cutsceneSignal;
	[Inject] private SceneResourceHolder _sceneResourceHolder;
	[Inject] private SkinSelectionSignal _skinSelectionSignal;
	
    [SerializeField] private Hud Hud;
    [SerializeField] private RectTransform LifeArea;
    [SerializeField] private RectTransform StarArea;    
    
    /// <summary>
    /// Counters are created in Start, so the Hide/Show family of methods works only after Start has
    /// run.
    /// </summary>
    private ActionKeyCounter _topLeft;
    private ActionKeyCounter _topRight;
    private ActionKeyCounter _bottom;
    private ActionKeyCounter _left;
    private ActionKeyCounter _right;
    private ActionKeyCounter _bringFront;
    private ActionKeyCounter _coinOnly;
    private ActionKeyCounter _noInteraction;

	private void Start()
	{
		_sceneResourceHolder.Hud = this;
		
		_topLeft = new ActionKeyCounter(v => Hud.SetActiveTopLeftArea(v));
		_topRight = new ActionKeyCounter(v => Hud.SetActiveTopRightArea(v));
		_bottom = new ActionKeyCounter(v => Hud.SetActiveBottomArea(v));
		_left = new ActionKeyCounter(v => Hud.SetActiveLeftArea(v));
		_right = new ActionKeyCounter(v => Hud.SetActiveRightArea(v));
		// True moves this object to first sibling and false to last sibling. In Unity UI, later
		// siblings draw on top.
		_bringFront = new ActionKeyCounter(v =>
		{
			if (v)
			{
				transform.SetAsFirstSibling();
			}
			else
			{
				transform.SetAsLastSibling();
			}
		});
		_noInteraction = new ActionKeyCounter(v => Hud.SetInteractions(v));
		// Coin-only mode toggles the life and star areas with the bool it receives.
		_coinOnly = new ActionKeyCounter(v =>
		{
			LifeArea.gameObject.SetActive(v);
			StarArea.gameObject.SetActive(v);
		});

		_cutsceneSignal.Listen(OnCutscene);
		_skinSelectionSignal.Listen(OnSkinSelection);
	}

	private void OnCutscene(bool started)
	{
		if (started)
		{
			Hide("Cutscene");
		}
		else
		{
			Show("Cutscene");
		}
	}

	/// <summary>
	/// Skin selection locks the bottom, left, right and top-right areas and input under one key,
	/// and ending the selection releases those same locks with that key.
	/// </summary>
	private void OnSkinSelection(bool state, bool cutscene)
	{
		if (state)
		{
			HideAllExceptTop("OnSkinSelection");
			HideSettingsButton("OnSkinSelection");
			DisableInteractions("OnSkinSelection");
		}
		else
		{
			ShowAllExceptTop("OnSkinSelection");
			ShowSettingsButton("OnSkinSelection");
			EnableInteractions("OnSkinSelection");
		}
	}
	
	public void Hide(string key)
    {
	    _topLeft.AddLock(key);
	    _topRight.AddLock(key);
	    _bottom.AddLock(key);
	    _left.AddLock(key);
	    _right.AddLock(key);
	}

    public void Show(string key)
    {
	    _topLeft.RemoveLock(key);
	    _topRight.RemoveLock(key);
	    _bottom.RemoveLock(key);
	    _left.RemoveLock(key);
	    _right.RemoveLock(key);
	}
    
    public void HideAllExceptTop(string key)
    {
	    _bottom.AddLock(key);
	    _left.AddLock(key);
	    _right.AddLock(key);
    }
    
    public void ShowAllExceptTop(string key)
    {
	    _bottom.RemoveLock(key);
	    _left.RemoveLock(key);
	    _right.RemoveLock(key);
    }

    /// <summary>
    /// Locks the sibling-order counter, and SetChildIndexBelowOfPopups releases it with the same
    /// key.
    /// </summary>
    public void SetChildIndexTopOfPopups(string key)
    {
	    _bringFront.AddLock(key);
    }
    
    public void SetChildIndexBelowOfPopups(string key)
    {
	    _bringFront.RemoveLock(key);
    }

    /// <summary>
    /// Locks the same top-right counter that Hide uses, so both must be released before that area
    /// returns.
    /// </summary>
    public void HideSettingsButton(string key)
    {
	    _topRight.AddLock(key);
    }

    public void ShowSettingsButton(string key)
    {
	    _topRight.RemoveLock(key);
    }

    public void DisableInteractions(string key)
    {
	    _noInteraction.AddLock(key);
    }

    public void EnableInteractions(string key)
    {
	    _noInteraction.RemoveLock(key);
    }

    public void SetCoinOnlyMode(string key)
    {
	    _coinOnly.AddLock(key);
    }
    
    public void ResetCoinOnlyMode(string key)
    {
	    _coinOnly.RemoveLock(key);
    }

    [ContextMenu("PlayCoinAnimation")]
    public void PlayCoinAnimation()
    {
	    Hud.PlayCoinAnimation();
    }

    /// <summary>
    /// Clears the holder only if it still points here, so a newer HudController registered in the
    /// meantime is left in place.
    /// </summary>
    private void OnDestroy()
    {
	    _cutsceneSignal.Unlisten(OnCutscene);
	    _skinSelectionSignal.Unlisten(OnSkinSelection);
	    
	    if (_sceneResourceHolder != null)
	    {
		    if (_sceneResourceHolder.Hud == this)
		    {
			    _sceneResourceHolder.Hud = null;
		    }
	    }
    }
}
