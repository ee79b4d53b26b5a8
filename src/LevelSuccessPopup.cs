/*
 * Runs the level-complete reward sequence. Init stores the star, coin and extra-coin rewards and
 * hides two scene panels; Start hides the board and seeds both counters from current inventory.
 * Taps move through two stages: the first tap during the opening jumps the animators to idle, and
 * the next submits all three exchanges. A coroutine then flies the star and coin icons, adding to
 * the displayed totals as tweens land. When the last coin lands, the score is submitted, the popup
 * hides and, unless disabled, the editor scene or main scene loads.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using com.calnero.managers.exchangeManager;
using com.calnero.localization.ui;
using com.calnero.managers.inventoryManager;
using Match3;


public class LevelSuccessPopup : BasePopup, IPointerClickHandler
{
	[Inject]
	private ExchangeManager _exchangeManager;

    [Inject]
    private MockScoreManager _mockScoreManager;

    [Inject]
    private LoadingManager _loadingManager;

    [Inject]
    private Match3.LevelManager _levelManager;

    [Inject]
    private InventoryManager _inventoryManager;

    public Text GoodJobText;
    public Text StarEarnedText;
    public Text CoinText;
    public Text GoldText;
    public Image HudBlocker;

    public Transform tweenAnimationRoot;
    public Transform starTransform;
    public Transform coinsTransform;
    public LevelSuccessStarAnimationComponent starAnimationComponent;
    public List<LevelSuccessCoinAnimationComponent> coinAnimationComponents;

    public Match3SoundComponent starAddSoundComponent;
    public Animator coinsAnimator;
    public Animator starAnimator;
    public ScoreText coinText;
    public ScoreText starText;

    public float WaitAfterAnimationFinish = 0.5f;
    public float WaitBeforeTween = 0.15f;

    /// <summary>
    /// _opening is true from Start until the opening ends or is skipped; _started latches on the
    /// first continue so the rewards are submitted once.
    /// </summary>
    private bool _started;
    private bool _opening;

    private ExchangeData _star;
    private ExchangeData _coin;
    private ExchangeData _extraCoin;

	private bool disableSceneChange;
	
	public void Init(ExchangeData star, ExchangeData coin, ExchangeData extraCoin, bool disableSceneChange = false)
	{
		this.disableSceneChange = disableSceneChange;

		GameObject.Find("LeftPanel").SetActive(false);
        GameObject.Find("SettingsPanel").SetActive(false);

        _coin = coin;
        _extraCoin = extraCoin;
        _star = star;
        // Shows the combined gold, e.g. a coin value of 50 plus an extra coin value of 20 displays
        // 70.
        GoldText.text = (coin.Value + extraCoin.Value).ToString();
        return;
    }

    private void Start()
    {
        _opening = true;
        _levelManager.HideBoard();
        coinText.SetValue(_inventoryManager.GetValue(ExchangeType.Token, ScoreType.Coin));
        starText.SetValue(_inventoryManager.GetValue(ExchangeType.Token, ScoreType.Star));
        return;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // First stage: a tap during the opening skips straight to the idle state instead of
        // continuing.
        if (_opening)
        {
            Animator.SetTrigger("Idle");
            coinsAnimator.SetTrigger("Idle");
            starAnimator.SetTrigger("Idle");
            _opening = false;
        }
        else if (!_started)
        {
            TapToContinue();
        }
    }

    public void OpeningFinished()
    {
        _opening = false;
        return;
    }

    private void TapToContinue()
    {
        Animator.SetTrigger("Exit");
        coinsAnimator.SetTrigger("Exit");
        starAnimator.SetTrigger("Exit");
        _started = true;
        // Makes the HUD blocker catch raycasts while the reward animation runs.
        HudBlocker.raycastTarget = true;
		// The inventory exchanges are submitted up front; the on-screen counters only grow later,
		// inside the tween callbacks.
		_exchangeManager.SubmitExchange(_star, 100001);
		_exchangeManager.SubmitExchange(_coin, 100001);
		_exchangeManager.SubmitExchange(_extraCoin, 100001);
		StartCoroutine(WaitAndStartTweens());
        return;
    }

    private IEnumerator WaitAndStartTweens()
    {
        // The tweens start WaitBeforeTween seconds after the exit triggers.
        yield return new WaitForSeconds(WaitBeforeTween);
        starTransform.SetParent(tweenAnimationRoot);
        coinsTransform.SetParent(tweenAnimationRoot);
        starAnimationComponent.StartTween(() =>
        {
            starAddSoundComponent.gameObject.SetActive(true);
            starText.AddValue(_star.Value, false);
        });
        // Order is randomized, then the first coin adds the combined coin value to the counter,
        // the middle ones only animate at 0.025 s spacing, and the last one's completion starts
        // the scene change.
        coinAnimationComponents.Shuffle();
        coinAnimationComponents[0].StartTween(() => coinText.AddValue(_coin.Value + _extraCoin.Value, true));
        yield return new WaitForSeconds(0.025f);
        for (int i = 1; i < coinAnimationComponents.Count - 1; i++)
        {
            coinAnimationComponents[i].StartTween(() => { });
            yield return new WaitForSeconds(0.025f);
        }

        coinAnimationComponents[coinAnimationComponents.Count - 1].StartTween(() => StartCoroutine(WaitAndChangeScene()));
    }

    private IEnumerator WaitAndChangeScene()
    {
        // Pauses WaitAfterAnimationFinish seconds after the final coin lands before submitting and
        // hiding.
        yield return new WaitForSeconds(WaitAfterAnimationFinish);
		
		_mockScoreManager.Submit();
        this.PopupManager.Hide<LevelSuccessPopup>();

		// With disableSceneChange set through Init, the popup hides and the current scene stays
		// loaded.
		if (!disableSceneChange)
		{
			if (_levelManager.IsEditorMode())
			{
				_levelManager.ClearAll();
				SceneManager.LoadSceneAsync("Match3EditorScene");
			}
			else
			{
				_loadingManager.LoadMainScene();
			}
		}
    }

    public override void OnEscapePressed()
    {
        // Escape is handled as a tap, so it follows the same skip-then-continue order.
        OnPointerClick(null);
        return;
    }

    public override void PlayHideAnimation(Action callback = null)
    {
    }

    public override void PlayShowAnimation(Action callback = null)
    {
    }
}
