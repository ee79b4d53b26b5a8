/*
 * A pre-level booster toggle whose look is driven by two Animators instead of separate buttons. A
 * private state (Enabled, Disabled or Selected) is set from unlock status by CheckState, or by
 * PreSelect and clicks. ChangeState writes the state and the inventory count into buttonAnimator
 * parameters, and UpdateView plays the matching amountAnimator clip. Clicking Enabled opens the
 * shop with zero stock, otherwise it selects. Clicking Selected returns to Enabled, and clicking
 * Disabled floats a localized unlock-level message. The preSelected flag makes SetType keep a
 * selection made earlier by PreSelect.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using FluxCore;
using com.calnero.managers.playfabManager;
using com.calnero.managers.inventoryManager;
using Match3;
using Zenject;
using DG.Tweening;
using com.calnero.localization;
using com.calnero.managers.playfabManager.dataModels;

public class LevelEnterBoosterItem : MonoBehaviour
{
	[Inject] InventoryManager inventoryManager;
	[Inject] UnlockManager unlockManager;
	[Inject] PopupManager popupManager;
	[Inject] GameConfigurationManager gameConfigurationManager;

	public Animator buttonAnimator;
	public Animator amountAnimator;
    public Button button;
	public Text boosterCountText;
	public Image tutorialArrow;
	public RectTransform notUnlockedText;
	public Match3SoundComponent amountIncreaseSound;

	private int amount;
	private bool tutorialModeSet;
	private System.Action tutorialCompleteCallback;
	/// <summary>
	/// Once set, SetType no longer derives the state from unlock status.
	/// </summary>
	private bool preSelected;

	/// <summary>
	/// Defaults to None before SetType; UpdateView treats None like Disabled and plays HideAll.
	/// </summary>
	private LevelEnterBoosterItemState state;
	private BoosterType boosterType;
	/// <summary>
	/// Non-null while the unlock message is animating; blocks restarting it until OnComplete clears
	/// it.
	/// </summary>
	private Sequence notUnlockedTextSequence;

    public void SetType(BoosterType boosterType)
    {
        this.boosterType = boosterType;
		if (!preSelected)
		{
			CheckState();
		}
		UpdateView();
		// Jumps the animator to the state named after the enum value and evaluates it at once, so
		// no transition is seen when the popup opens.
		buttonAnimator.Play(state.ToString(), -1, 0);
		buttonAnimator.Update(0);
    }

	public void SetTutorialMode(System.Action tutorialCompleteCallback)
	{
		this.tutorialModeSet = true;
		this.tutorialCompleteCallback = tutorialCompleteCallback;
		UpdateView();
	}

	void CheckState()
	{
		if(unlockManager.IsUnlocked(UnlockType.Booster, (int) boosterType))
		{
			ChangeState(LevelEnterBoosterItemState.Enabled);
		}
		else
		{
			ChangeState(LevelEnterBoosterItemState.Disabled);
		}
	}

	void ChangeState(LevelEnterBoosterItemState state)
	{
		this.state = state;
		buttonAnimator.SetBool("state-enabled", state == LevelEnterBoosterItemState.Enabled);
		buttonAnimator.SetBool("state-disabled", state == LevelEnterBoosterItemState.Disabled);
		buttonAnimator.SetBool("state-selected", state == LevelEnterBoosterItemState.Selected);
		// The count is read from inventory here, not from the cached amount.
		buttonAnimator.SetInteger("amount", inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType));
	}

	public void UpdateView()
	{
		tutorialArrow.GetComponent<RectTransform>().DOKill();
		tutorialArrow.gameObject.SetActive(false);

		amount = inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType);
		// Only Enabled shows the count or plus icon and the tutorial arrow; the arrow is killed
		// and hidden on every call first.
		if (state == LevelEnterBoosterItemState.Enabled)
		{
			if (amount == 0)
			{
				amountAnimator.Play("ShowPlus", -1, 0);
			}
			else
			{
				amountAnimator.Play("ShowAmount", -1, 0);
				boosterCountText.text = amount.ToString();
				if (tutorialModeSet)
				{
					tutorialArrow.gameObject.SetActive(true);
					tutorialArrow.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
					// Relative yoyo bounce from zero, 25 units down and back, 0.5 s per leg,
					// looping until the next UpdateView kills it.
					tutorialArrow.GetComponent<RectTransform>().DOAnchorPosY(-25, 0.5f).SetEase(Ease.Linear).SetRelative().SetLoops(-1, LoopType.Yoyo);
				}
			}
		}
		else if (state == LevelEnterBoosterItemState.Selected)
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
		if(state == LevelEnterBoosterItemState.Enabled)
		{
			if (amount == 0)
			{
				BoosterShopPopup popup = popupManager.Show<BoosterShopPopup>();
				popup.Init(boosterType);
			}
			else
			{
				ChangeState(LevelEnterBoosterItemState.Selected);
			}

			// The tutorial callback fires on the first Enabled click, whether it opened the shop
			// or selected the booster.
			if (tutorialCompleteCallback != null)
			{
				tutorialCompleteCallback();
				tutorialModeSet = false;
				tutorialCompleteCallback = null;
			}
			UpdateView();
		}
		else if(state == LevelEnterBoosterItemState.Selected)
		{
			ChangeState(LevelEnterBoosterItemState.Enabled);
			UpdateView();
		}
		else if(notUnlockedTextSequence == null)
		{
			// The unlock level comes from configuration, with 50000 as the fallback argument, and
			// is passed to the localized string as its Level value.
			var possibleLevel = gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster." + boosterType.ToString(), 50000);
			notUnlockedText.GetComponent<Text>().text = LocalizationManager.Instance.GetLocalizedString("ui.popup.levelenter.boosterUnlockAt." + boosterType.ToString(), "Level", possibleLevel.ToString());
			notUnlockedText.gameObject.SetActive(true);
			notUnlockedText.anchoredPosition = Vector2.zero;
			notUnlockedText.transform.localScale = Vector3.one * 0.75f;
			// Text and outline start transparent and at 0.75 scale, so the tweens below fade and
			// grow them in.
			notUnlockedText.GetComponent<Text>().color = new Color(1, 1, 1, 0);
			notUnlockedText.GetComponent<Outline>().effectColor = new Color(0, 0, 0, 0);

			const float tweenDuration = 0.5f;
			const float delayDuration = 1f;
			// Timeline: 0 to 0.5 s the text rises to y 100 while scaling to 1 and fading in; 0.5
			// to 1.5 s it holds at 100; then it is hidden and the sequence reference is cleared.
			notUnlockedTextSequence = DOTween.Sequence()
				.Append(notUnlockedText.DOAnchorPosY(100, tweenDuration).SetEase(Ease.OutBack))
				.Insert(0, notUnlockedText.transform.DOScale(Vector3.one, tweenDuration).SetEase(Ease.OutBack))
				.Insert(0, notUnlockedText.GetComponent<Text>().DOFade(1, tweenDuration).SetEase(Ease.OutBack))
				.Insert(0, notUnlockedText.GetComponent<Outline>().DOFade(1, tweenDuration).SetEase(Ease.OutBack))
				.Append(notUnlockedText.DOAnchorPosY(100, delayDuration))
				.OnComplete(() =>
					{
						notUnlockedTextSequence = null;
						notUnlockedText.gameObject.SetActive(false);
					});
		}
	}

	public bool IsSelected()
	{
        return state == LevelEnterBoosterItemState.Selected;
	}

	public void PreSelect()
	{
		// Selects without checking unlock status or stock.
		ChangeState(LevelEnterBoosterItemState.Selected);
		this.preSelected = true;
		UpdateView();
	}

	public void RefreshAfterBuy()
	{
		// A purchase always clears selection back to Enabled before the count animation.
		ChangeState(LevelEnterBoosterItemState.Enabled);
		StopAllCoroutines();
		StartCoroutine(AnimateIncrease());
	}

	IEnumerator AnimateIncrease()
	{
		var oldValue = amount;
		var newValue = inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType);
		amount = newValue;
		if(oldValue != newValue)
		{
			amountAnimator.Play("ShowAmount", -1, 0);
			ChangeState(LevelEnterBoosterItemState.Enabled);
			boosterCountText.text = oldValue.ToString();

			yield return new WaitForSeconds(0.25f);

			for(int i = oldValue + 1; i <= newValue; i++)
			{
				boosterCountText.text = i.ToString();
				amountIncreaseSound.PlayAudio();
				yield return new WaitForSeconds(0.25f);
			}

			// Replays the Enabled clip, so ShowAmount or ShowPlus follows the final count.
			UpdateView();
		}
	}

	enum LevelEnterBoosterItemState
	{
		None,
        Selected,
        Enabled,
        Disabled
	}
}
