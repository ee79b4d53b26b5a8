/*
 * Shows the reward summary when an area or episode is completed, then flies the coin reward to the
 * HUD. Init must run before Start, because it sorts the exchanges into one gold entry and a
 * booster list. Start hides the characters and most of the HUD, commits every exchange and fills
 * the booster slots. A click or escape closes the popup and submits the coin when its tween
 * completes, and OnClose submits the boosters. OnDestroy undoes the hiding under the same key and
 * activates the next quest.
 */
using System.Collections.Generic;
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;
using DG.Tweening;
using com.calnero.sounds;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FluxCore;

public class EpisodeCompletePopup : BasePopup, IPointerClickHandler
{
    public static string AreaKey = "ui.popup.areacomplete";
    public static string EpisodeKey = "ui.popup.episodecomplete";

    [Zenject.Inject] private ExchangeManager _exchangeManager;
    [Zenject.Inject] private CharacterManager _characterManager;
    [Zenject.Inject] private SceneResourceHolder _sceneResourceHolder;
    [Zenject.Inject] private ExtendedQuestManager _extendedQuestManager;
	[Zenject.Inject] private SoundManager _soundManager;

    [SerializeField] private Text CoinText;
    [SerializeField] private LocalizedLabelUI CompleteText;
    [SerializeField] private List<Image> BoosterImages;
    [SerializeField] private List<Text> PlusTexts;

    [SerializeField] private Transform CoinArea;
    public Ease CoinEase;
    public Animator CoinTweenAnimator;

    /// <summary>
    /// Close is scheduled with a fixed 1.25 second delay equal to this default, so changing the
    /// duration here does not move the close time.
    /// </summary>
    [Header("Coin Animation Params")] public float CoinDuration = 1.25f;

    public float CoinJumpPower = -5f;

    private ExchangeData _coin;
    private List<ExchangeData> _boosters = new List<ExchangeData>();
    private string _key;
    /// <summary>
    /// _opening is set by Init and cleared only by OnAnimationIdle, and _closing is set on the
    /// first accepted click. Clicks are ignored while either flag is true, so the closing sequence
    /// runs once.
    /// </summary>
    private bool _inited;
    private bool _opening;
    private bool _closing;

    private void OnValidate()
    {
        // Keeps the coin animator disabled whenever the component is validated in the editor;
        // OnPointerClick is what enables it.
        CoinTweenAnimator.enabled = false;
    }

    public void Init(string key, List<ExchangeData> list)
    {
        _key = key;
        _opening = true;
        foreach (var data in list)
        {
            // Only gold core items count as the coin, and if several match, the last one wins.
            // Exchange types other than gold and boosts are dropped.
            if (data.Type == ExchangeType.CoreItem && data.SubType == (int) FluxCore.Constants.FluxMonetize.Gold)
            {
                _coin = data;
            }
            else if (data.Type == ExchangeType.Boost)
            {
                _boosters.Add(data);
            }
        }

        _inited = true;
    }

    private void Start()
    {
        _characterManager.HideCharacters(nameof(EpisodeCompletePopup));
        _sceneResourceHolder.Hud.HideAllExceptTop(nameof(EpisodeCompletePopup));
        _sceneResourceHolder.Hud.SetChildIndexTopOfPopups(nameof(EpisodeCompletePopup));
        _exchangeManager.CommitExchange(_coin);
        _boosters.ForEach(e => _exchangeManager.CommitExchange(e));
        // BoosterImages and PlusTexts are indexed together, so PlusTexts needs at least as many
        // entries. For example, three slots and two boosters show slots 0 and 1 and hide slot 2.
        // Boosters beyond the slot count are committed but not shown.
        for (int i = 0; i < BoosterImages.Count; i++)
        {
            if (i < _boosters.Count)
            {
                BoosterImages[i].sprite = _boosters[i].GetSprite();
                BoosterImages[i].gameObject.SetActive(true);
                BoosterImages[i].transform.parent.gameObject.SetActive(true);
                PlusTexts[i].gameObject.SetActive(true);
            }
            else
            {
                BoosterImages[i].gameObject.SetActive(false);
                BoosterImages[i].transform.parent.gameObject.SetActive(false);
                PlusTexts[i].gameObject.SetActive(false);
            }
        }

        CompleteText.localizationKey = _key;
        CoinText.text = _coin.Value.ToString();
        _soundManager.PlaySound("13");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_closing && !_opening)
        {
            _soundManager.PlaySound("14");
            CoinTweenAnimator.enabled = true;
            CoinArea.DOJumpVertical
                (
                    DropFloatController.Terminals[DropFloatTerminalType.Coin].transform.position,
                    CoinJumpPower,
                    1,
                    CoinDuration).AppendCallback(() => _sceneResourceHolder.Hud.PlayCoinAnimation())
                .OnComplete(() => _exchangeManager.SubmitExchange(_coin));
            Animator.SetTrigger("Close");
            _closing = true;
            // The popup's Animator plays its Close trigger while the coin tween runs, and hiding
            // is delayed so both can finish.
            Invoke(nameof(Close), 1.25f);
        }
    }

    public void OnAnimationIdle()
    {
        _opening = false;
    }

    public void Close()
    {
        this.PopupManager.Hide<EpisodeCompletePopup>();
    }

    public override void OnClose()
    {
        base.OnClose();
        // The boosters are submitted on close, while the coin is submitted separately when its
        // tween completes.
        _boosters.ForEach(e => _exchangeManager.SubmitExchange(e));
    }

    public override void OnEscapePressed()
    {
        // OnPointerClick does not read eventData, so passing null works. Escape behaves exactly
        // like a click, including being ignored while opening or closing.
        OnPointerClick(null);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _characterManager.ShowCharacters(nameof(EpisodeCompletePopup));
        _sceneResourceHolder.Hud.ShowAllExceptTop(nameof(EpisodeCompletePopup));
        _sceneResourceHolder.Hud.SetChildIndexBelowOfPopups(nameof(EpisodeCompletePopup));
        _extendedQuestManager.ActivateNextQuest();
    }

    public override void PlayShowAnimation(System.Action callback = null)
    {
        // Both show and hide complete immediately; the visible animation comes from the Animator
        // trigger instead.
        callback?.Invoke();
    }

    public override void PlayHideAnimation(System.Action callback = null)
    {
        callback?.Invoke();
    }
}
