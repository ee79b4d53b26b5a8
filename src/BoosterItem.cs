/*
 * An in-match booster button that shows exactly one of three button objects (enabled, disabled or
 * selected). The choice depends on unlock status, inventory count and a local selection flag.
 * UpdateView re-reads the count into amount, and the click handlers branch on that cached value:
 * with none in stock they open the booster shop, otherwise they toggle selection. Hammer and
 * RainbowHammer selection is mirrored into BoosterManager and gated by tutorial and
 * user-action-lock checks. An optional tutorial arrow bounces until the first enabled-button click
 * fires its callback once. RefreshAfterBuy animates the count upward in a coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using FluxCore;
using DG.Tweening;
using Match3;
using Zenject;
using com.calnero.managers.playfabManager;
using com.calnero.managers.eventManager.events;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.inventoryManager.dataModels;
using com.calnero.localization;
using com.calnero.analytics.api;

public class BoosterItem : MonoBehaviour 
{
	[Inject] InventoryManager inventoryManager;
	[Inject] UnlockManager unlockManager;
	[Inject] PopupManager popupManager;

	public Button enabledButton;
	public Button disabledButton;
	public Button selectedButton;

	public Text boosterCountText;
	public GameObject countObj;
	public GameObject plusObj;
	public Image tutorialArrow;

	public Match3SoundComponent amountIncreaseSound;

	/// <summary>
	/// Count as of the last UpdateView or AnimateIncrease, not the live inventory.
	/// OnEnabledButtonClick chooses between shop and selection from this cached value.
	/// </summary>
	private int amount;
	/// <summary>
	/// Local selection flag; for the two hammer types ToggleSelection also pushes it into
	/// BoosterManager.
	/// </summary>
	private bool isSelected;
	/// <summary>
	/// Set by SetTutorialMode and cleared together with the callback after the first enabled-button
	/// click, so the arrow and callback act only once.
	/// </summary>
	private bool tutorialModeSet;
	private Action tutorialCompleteCallback;

	private BoosterType boosterType;

    public void SetType(BoosterType boosterType)
    {
		this.boosterType = boosterType;
		UpdateView();
    }

	public void SetTutorialMode(Action tutorialCompleteCallback)
	{
		this.tutorialModeSet = true;
		this.tutorialCompleteCallback = tutorialCompleteCallback;
		UpdateView();
	}

	public void UpdateView()
	{
		// All three buttons are hidden first so that each branch below re-shows exactly one:
		// enabled (zero stock, or stock and unselected), selected, or disabled (locked).
		enabledButton.gameObject.SetActive(false);
		disabledButton.gameObject.SetActive(false);
		selectedButton.gameObject.SetActive(false);
		if(tutorialArrow != null)
		{
			// Kills the looping arrow tween so repeated UpdateView calls do not stack bounces on
			// the same RectTransform.
			tutorialArrow.GetComponent<RectTransform>().DOKill();
			tutorialArrow.gameObject.SetActive(false);
		}

		amount = inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType);
		if(unlockManager.IsUnlocked(UnlockType.Booster, (int)boosterType))
		{
			// With zero stock the plus icon replaces the count and the enabled button is shown
			// even if isSelected is still true.
			if (amount == 0)
			{
				countObj.SetActive(false);
				plusObj.SetActive(true);
				enabledButton.gameObject.SetActive(true);
			}
			else
			{
				countObj.SetActive(true);
				plusObj.SetActive(false);
				boosterCountText.text = amount.ToString();

				if (isSelected)
				{
					selectedButton.gameObject.SetActive(true);
				}
				else
				{
					enabledButton.gameObject.SetActive(true);
					if (tutorialModeSet)
					{
						tutorialArrow.gameObject.SetActive(true);
						// Resets the position before a relative tween, so each bounce runs 0 to
						// -25 and back in 0.5 s per leg, forever, instead of drifting from where
						// an earlier tween stopped.
						tutorialArrow.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
						tutorialArrow.GetComponent<RectTransform>().DOAnchorPosY(-25, 0.5f).SetEase(Ease.Linear).SetRelative().SetLoops(-1, LoopType.Yoyo);
					}
				}
			}
		}
		else
		{
			disabledButton.gameObject.SetActive(true);
		}
	}

	public void OnEnabledButtonClick()
	{
		if (amount == 0) 
		{
			// For the hammers the shop does not open during a tutorial or while user actions are
			// locked; other booster types skip this check.
			if(boosterType == BoosterType.Hammer || boosterType == BoosterType.RainbowHammer)
			{
				// Can't buy during tutorials or during state-change transitions
				if (Match3TutorialManager.Instance.HasTutorial() || StateManager.Instance.IsUserActionsLocked())
				{
					return;
				}
			}

			// Selection is cleared before the shop opens.
			isSelected = false;
			BoosterShopPopup popup = popupManager.Show<BoosterShopPopup>();
            popup.Init(boosterType);
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Match3Scene")
			{
				StateManager.Instance.LockUserActions();
			}
		}
		else
		{
			// In a tutorial a hammer toggles only when the tutorial allows booster selection, and
			// the tutorial is then notified of the selection.
			if(boosterType == BoosterType.Hammer)
			{
				if(!Match3TutorialManager.Instance.HasTutorial())
				{
					ToggleSelection();
				}
				else if(Match3TutorialManager.Instance.IsBoosterSelectionAllowed())
				{
					ToggleSelection();
					Match3TutorialManager.Instance.SendHammerSelectionAction();
				}
			}
			else if(boosterType == BoosterType.RainbowHammer)
			{
				if(!Match3TutorialManager.Instance.HasTutorial())
				{
					ToggleSelection();
				}
				else if(Match3TutorialManager.Instance.IsBoosterSelectionAllowed())
				{
					ToggleSelection();
					Match3TutorialManager.Instance.SendRainbowHammerSelectionAction();
				}
			}
			else
			{
				ToggleSelection();
			}
		}

		// Runs on any enabled-button click, whether it bought or selected, then is cleared so it
		// fires once.
		if (tutorialCompleteCallback != null)
		{
			tutorialCompleteCallback();
			tutorialModeSet = false;
			tutorialCompleteCallback = null;
		}
		UpdateView();
	}

	/// <summary>
	/// A locked booster's click only clears selection and redraws.
	/// </summary>
	public void OnDisabledButtonClick()
	{
		isSelected = false;
		UpdateView();
	}

	public void OnSelectedButtonClick()
	{
		// During a tutorial the hammers cannot be deselected from the selected button.
		if(boosterType == BoosterType.Hammer)
		{
			if(!Match3TutorialManager.Instance.HasTutorial())
			{
				ToggleSelection();
			}
		}
		else if(boosterType == BoosterType.RainbowHammer)
		{
			if(!Match3TutorialManager.Instance.HasTutorial())
			{
				ToggleSelection();
			}
		}
		else
		{
			ToggleSelection();
		}

		UpdateView();
	}

	/// <summary>
	/// The hammer and rainbow hammer are kept mutually exclusive through BoosterManager, and
	/// neither toggles while user actions are locked. If the tutorial disallows selection, the
	/// hammer conditions fail and the last branch flips only the local flag.
	/// </summary>
	void ToggleSelection()
	{
		if(boosterType == Match3.BoosterType.Hammer && Match3.Match3TutorialManager.Instance.IsBoosterSelectionAllowed())
		{
			// No booster while in a state change or already selected rainbow hammer
			if(
				!Match3.BoosterManager.Instance.IsRainbowHammerSelected() &&
				!Match3.StateManager.Instance.IsUserActionsLocked()
			)
			{
				isSelected = !isSelected;
				Match3.BoosterManager.Instance.SetHammerSelection(isSelected);
			}
		}
		else if(boosterType == Match3.BoosterType.RainbowHammer && Match3.Match3TutorialManager.Instance.IsBoosterSelectionAllowed())
		{
			// No booster while in a state change or already selected regular hammer
			if(
				!Match3.BoosterManager.Instance.IsHammerSelected() &&
				!Match3.StateManager.Instance.IsUserActionsLocked()
			)
			{
				isSelected = !isSelected;
				Match3.BoosterManager.Instance.SetRainbowHammerSelection(isSelected);
			}
		}
		else
		{
			isSelected = !isSelected;
		}
	}

	public bool IsSelected()
	{
		return isSelected;
	}

	public void ResetView()
	{
		isSelected = false;
		UpdateView();
	}

	public void PreSelect()
	{
		// Sets the flag without redrawing; the view follows on the next UpdateView.
		this.isSelected = true;
	}

	public void RefreshAfterBuy()
	{
		isSelected = false;
		// A second purchase restarts the count animation instead of running two coroutines on the
		// same text.
		StopAllCoroutines();
		StartCoroutine(AnimateIncrease());
	}

	IEnumerator AnimateIncrease()
	{
		var oldValue = amount;
		var newValue = inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType);
		amount = newValue;
		// Example: count 2 to 5 shows 2, waits 0.25 s, then shows 3, 4 and 5 with a sound each,
		// 0.25 s apart, then redraws. With no change nothing is redrawn here.
		if(oldValue != newValue)
		{
			countObj.SetActive(true);
			plusObj.SetActive(false);
			enabledButton.gameObject.SetActive(true);
			boosterCountText.text = oldValue.ToString();

			yield return new WaitForSeconds(0.25f);

			for(int i = oldValue + 1; i <= newValue; i++)
			{
				boosterCountText.text = i.ToString();
				amountIncreaseSound.PlayAudio();
				yield return new WaitForSeconds(0.25f);
			}

			UpdateView();
		}
	}
}
