/*
 * Drives one booster button on the match-3 screen through a small state machine (None, Selected,
 * Enabled, Disabled) mirrored into two animators. SetType fixes the booster and derives Enabled or
 * Disabled from its unlock status. Clicks open the shop when stock is empty, select or deselect
 * the hammer boosters under the tutorial and user-action lock, or show an unlock-level message.
 * Hammer selection is pushed to BoosterManager on every state change, and RefreshAfterBuy counts
 * the shown amount up.
 */
using System;
using System.Collections;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.uiManager.abstractions;
using com.calnero.localization;
using com.calnero.managers.popupManager.concrete;
using DG.Tweening;
using FluxCore;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class Match3BoosterItem : MonoBehaviour
{
    [Inject]
    private InventoryManager inventoryManager;

    [Inject]
    private UnlockManager unlockManager;

    [Inject]
    private PopupManager popupManager;

    [Inject]
    private GameConfigurationManager gameConfigurationManager;

    public Animator buttonAnimator;
    public Animator amountAnimator;
    public Button button;
    public Text boosterCountText;
    public RectTransform notUnlockedText;
    public Match3SoundComponent amountIncreaseSound;

    private int amount = 0;
    private bool tutorialModeSet = false;
    private Action tutorialCompleteCallback;
    /// <summary>
    /// Its name is also played as an animator state in SetType, so the button animator needs states
    /// with these names.
    /// </summary>
    private Match3BoosterItemState state = Match3BoosterItemState.None;
    private BoosterType boosterType = BoosterType.None;
    /// <summary>
    /// Non-null while the unlock message is animating; clicks on a locked button are ignored until
    /// it finishes.
    /// </summary>
    private Sequence notUnlockedTextSequence;

    public void SetType(BoosterType boosterType)
    {
        // The type must be set before CheckState because ChangeState reads it for BoosterManager
        // and the amount parameter.
        this.boosterType = boosterType;
        CheckState();
        UpdateView();

        // Playing the state at normalized time 0 and updating with zero delta snaps the button to
        // its new look without a transition.
        buttonAnimator.Play(state.ToString(), -1, 0);
        buttonAnimator.Update(0);

        HideHint();
    }

    private void CheckState()
    {
        if (unlockManager.IsUnlocked(UnlockType.Booster, (int)boosterType))
        {
            ChangeState(Match3BoosterItemState.Enabled);
        }
        else
        {
            ChangeState(Match3BoosterItemState.Disabled);
        }
    }

    private void ChangeState(Match3BoosterItemState state)
    {
        this.state = state;

        //Set Hammer selected state when change state 
        if (boosterType == BoosterType.Hammer)
        {
            Match3.BoosterManager.Instance.SetHammerSelection(state == Match3BoosterItemState.Selected);
        }
        else if (boosterType == BoosterType.RainbowHammer)
        {
            Match3.BoosterManager.Instance.SetRainbowHammerSelection(state == Match3BoosterItemState.Selected);
        }
        
        // At most one of the three bools is true, none in None; the amount parameter is read fresh
        // from the inventory.
        buttonAnimator.SetBool("state-enabled", state == Match3BoosterItemState.Enabled);
        buttonAnimator.SetBool("state-disabled", state == Match3BoosterItemState.Disabled);
        buttonAnimator.SetBool("state-selected", state == Match3BoosterItemState.Selected);
        buttonAnimator.SetInteger("amount", inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType));
    }

    public void UpdateView()
    {
        // This cached count is what OnButtonClick uses to choose between opening the shop and
        // selecting.
        this.amount = inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType);

        if (state == Match3BoosterItemState.Enabled)
        {
            if (this.amount == 0)
            {
                amountAnimator.Play("ShowPlus", -1, 0);
            }
            else
            {
                amountAnimator.Play("ShowAmount", -1, 0);
                boosterCountText.text = this.amount.ToString();
            }
        }
        else if (state == Match3BoosterItemState.Selected)
        {
            amountAnimator.Play("ShowCheck", -1, 0);
        }
        else
        {
            amountAnimator.Play("HideAll", -1, 0);
        }
    }

    public void OnButtonClick()
    {
        if (state == Match3BoosterItemState.Enabled)
        {
            // Hammer clicks are ignored entirely while user actions are locked, including opening
            // the shop.
            if ((boosterType == BoosterType.Hammer || boosterType == BoosterType.RainbowHammer) && Match3.StateManager.Instance.IsUserActionsLocked())
            {
                return;
            }

            if (amount == 0)
            {
                // Show Buy Popup
                BoosterShopPopup boosterShopPopup = popupManager.Show<BoosterShopPopup>();
                boosterShopPopup.Init(boosterType);

                // User actions are locked only when the active scene is Match3Scene.
                if (SceneManager.GetActiveScene().name == "Match3Scene")
                {
                    Match3.StateManager.Instance.LockUserActions();
                }
            }
            else if (!Match3.StateManager.Instance.IsUserActionsLocked())
            {
                // With stock, only the two hammer types can be selected here; clicks on other
                // booster types change nothing.
                if (boosterType == BoosterType.Hammer)
                {
                    Match3.Match3TutorialManager tutorialManager = Match3.Match3TutorialManager.Instance;

                    // Without a tutorial the hammer is selected freely; during one, only when the
                    // tutorial allows it, and the tutorial is notified.
                    if (!tutorialManager.HasTutorial())
                    {
                        ChangeState(Match3BoosterItemState.Selected);
                    }
                    else if (tutorialManager.IsBoosterSelectionAllowed())
                    {
                        ChangeState(Match3BoosterItemState.Selected);
                        tutorialManager.SendHammerSelectionAction();
                    }
                }
                else if (boosterType == BoosterType.RainbowHammer)
                {
                    Match3.Match3TutorialManager tutorialManager = Match3.Match3TutorialManager.Instance;

                    if (!tutorialManager.HasTutorial())
                    {
                        ChangeState(Match3BoosterItemState.Selected);
                    }
                    else if (tutorialManager.IsBoosterSelectionAllowed())
                    {
                        ChangeState(Match3BoosterItemState.Selected);
                        tutorialManager.SendRainbowHammerSelectionAction();
                    }
                }
            }

            // A pending tutorial callback runs once and is cleared, whichever branch above ran.
            if (tutorialCompleteCallback != null)
            {
                tutorialCompleteCallback();
                tutorialModeSet = false;
                tutorialCompleteCallback = null;
            }

            UpdateView();
        }
        else if (state == Match3BoosterItemState.Selected)
        {
            if (boosterType == BoosterType.Hammer)
            {
                // During a tutorial, a selected hammer cannot be deselected by clicking it.
                if (!Match3.Match3TutorialManager.Instance.HasTutorial())
                {
                    ChangeState(Match3BoosterItemState.Enabled);
                }
            }
            else if (boosterType == BoosterType.RainbowHammer)
            {
                if (!Match3.Match3TutorialManager.Instance.HasTutorial())
                {
                    ChangeState(Match3BoosterItemState.Enabled);
                }
            }

            UpdateView();
        }
        else if (notUnlockedTextSequence == null)
        {
            // Locked buttons show the level at which the booster unlocks, falling back to 50000
            // when the setting is missing.
            var level = gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster." + boosterType.ToString(), 50000);
            var text = SingletonComponent<LocalizationManager>.Instance.GetLocalizedString("match3.ui.boosterUnlockAt." + boosterType, "Level", level.ToString());
            notUnlockedText.GetComponent<Text>().text = text;
            notUnlockedText.gameObject.SetActive(true);
            // The message starts at the button at 75% scale and fully transparent, so the tween
            // below grows it, fades it in and slides it.
            notUnlockedText.anchoredPosition = Vector2.zero;
            notUnlockedText.localScale = Vector3.one * 0.75f;
            notUnlockedText.GetComponent<Text>().color = new Color(1, 1, 1, 0);
            notUnlockedText.GetComponent<Outline>().effectColor = new Color(0, 0, 0, 0);
            const float showDuration = 0.5f;
            const float hideDuration = 1f;
            // Over 0.5 s the text slides to x 65 while scaling to 1 and fading in with overshoot.
            // The second move to the same x only holds it there for 1 s, then the text is hidden
            // and the sequence cleared.
            notUnlockedTextSequence = DOTween.Sequence()
                .Append(notUnlockedText.DOAnchorPosX(65, showDuration).SetEase(Ease.OutBack))
                .Insert(0, notUnlockedText.DOScale(Vector3.one, showDuration).SetEase(Ease.OutBack))
                .Insert(0, notUnlockedText.GetComponent<Text>().DOFade(1, showDuration).SetEase(Ease.OutBack))
                .Insert(0, notUnlockedText.GetComponent<Outline>().DOFade(1, showDuration).SetEase(Ease.OutBack))
                .Append(notUnlockedText.DOAnchorPosX(65, hideDuration))
                .OnComplete(() =>
                {
                    notUnlockedTextSequence = null;
                    notUnlockedText.gameObject.SetActive(false);
                });
        }
    }

    public void ShowHint()
    {
        // Clearing a pending HideHint trigger first keeps an earlier hide from cancelling this
        // show.
        buttonAnimator.ResetTrigger("HideHint");
        buttonAnimator.SetTrigger("ShowHint");
    }

    public void HideHint()
    {
        buttonAnimator.SetTrigger("HideHint");
    }

    public bool IsSelected()
    {
        return state == Match3BoosterItemState.Selected;
    }

    public void PreSelect()
    {
        // Forces Selected without the unlock, stock or tutorial checks that OnButtonClick applies.
        ChangeState(Match3BoosterItemState.Selected);
    }

    public void RefreshAfterBuy()
    {
        ChangeState(Match3BoosterItemState.Enabled);
        // Stopping earlier coroutines keeps two count-up animations from writing the text at once.
        StopAllCoroutines();
        StartCoroutine(AnimateIncrease());
    }

    public void ResetView()
    {
        CheckState();
        UpdateView();
    }

    #region INCREASE

    private IEnumerator AnimateIncrease()
    {
        // Storing the new value before animating lets clicks during the count-up see the real
        // stock. With old 2 and new 5 the text shows 2, then 3, 4 and 5 at 0.25 s steps, one sound
        // each, then UpdateView.
        var oldValue = amount;
        var newValue = inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType);
        amount = newValue;

        if (oldValue != newValue)
        {
            amountAnimator.Play("ShowAmount", -1, 0);
            ChangeState(Match3BoosterItemState.Enabled);
            boosterCountText.text = oldValue.ToString();
            yield return new WaitForSeconds(0.25f);

            // If the stock dropped, the loop does not run and UpdateView alone shows the new
            // value.
            for (int i = oldValue + 1; i <= newValue; i++)
            {
                boosterCountText.text = i.ToString();
                amountIncreaseSound.PlayAudio();
                yield return new WaitForSeconds(0.25f);
            }

            UpdateView();

        }
    }

    #endregion

    private enum Match3BoosterItemState
    {
        None,
        Selected,
        Enabled,
        Disabled
    }
}
