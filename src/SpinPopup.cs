/*
 * Spin-wheel popup. Start hides the characters, fills each slice from its package by Order, and
 * calls Spin after RotateDelay. Spin picks a weighted random package, logs it, commits its rewards
 * through ExchangeManager, and sends the wheel toward that slice's angle. The stop button tells
 * the wheel to begin slowing down. OnWinAnimationFinish opens the jackpot or reward popup for the
 * chosen package, and OnClose shows the characters again.
 */
using System.Collections.Generic;
using DG.Tweening;
using FluxCore;
using FluxCore.log;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.managers.exchangeManager;
using BabyFood.Scripts.Core.Data;

public class SpinPopup : BasePopup
{
	[Inject] private SpinManager _spinManager;
	[Inject] private ExchangeManager _exchangeManager;
	[Inject] private CharacterManager _characterManager;
	[Inject] private LogManager _logManager;

	[SerializeField] private Vector2Int MinMaxFullSpeedTurnCount = new Vector2Int(4, 7);
	[SerializeField] private float RotateDelay = 1;
	[SerializeField] private List<SpinSliceItem> SliceItems;
	[SerializeField] private Button StopButton;
	[SerializeField] private Text StopText;
	[SerializeField] private Animator StopButtonAnimator;
	[SerializeField] private SpinWheel Wheel;
	[SerializeField] private Button DebugCloseButton;

	private SpinPackage _selectedPackage;

	private void OnValidate()
	{
		// Editor-time collection of slice items in hierarchy order, which is the order Order
		// indexes into.
		SliceItems = new List<SpinSliceItem>(GetComponentsInChildren<SpinSliceItem>());
	}

	private void Start()
	{
		StopButton.gameObject.SetActive(false);

		DebugCloseButton.onClick.AddListener(delegate { PopupManager.Hide(this); });

		// Each package's Order must be a valid index into SliceItems.
		foreach (var package in _spinManager.SpinPackageCollection.Packages) SliceItems[package.Order].Init(package);
		StopButton.onClick.AddListener(Stop);

		_characterManager.HideCharacters("SpinPopup");

		DOTween.Sequence().AppendInterval(RotateDelay).AppendCallback(() => { Spin(); });
	}

	private void Spin()
	{
		StopButton.gameObject.SetActive(true);
		SetStopButtonInteraction(true);
		StopButtonAnimator.Play("Popup_Enter");
		_spinManager.OnSpin();
		// The integer Random.Range excludes its maximum, so (4, 7) yields 4 to 6.
		int fullSpeedTurnCount = Random.Range(MinMaxFullSpeedTurnCount.x, MinMaxFullSpeedTurnCount.y);
		int offsetRotation = Random.Range(-5, 5);

		_selectedPackage = _spinManager.SpinPackageCollection.Packages.GetWeightedRandom();
		_logManager.logAction(200003, _selectedPackage.Order, null, null, 0, string.Empty, LogPriority.Medium);
		// Rewards are committed here, when the result is chosen, before the wheel has stopped.
		_exchangeManager.CommitExchanges(_selectedPackage.Rewards, 200003);

		// The slice step uses integer division. With 8 packages, Order 3 gives -(3 * 45) = -135.
		// With 7 packages the step is 51, not 51.43.
		Wheel.Spin(-(_selectedPackage.Order * (360 / _spinManager.SpinPackageCollection.Packages.Count)));
	}

	public void OnWinAnimationFinish()
	{
		if (_selectedPackage.IsJackpot())
			PopupManager.Show<JackpotPopup>().Init(_selectedPackage);
		else
			PopupManager.Show<SpinRewardPopup>().Init(_selectedPackage);
	}

	private void Stop()
	{
		SetStopButtonInteraction(false);
		Wheel.Stop();
	}

	private void SetStopButtonInteraction(bool value)
	{
		StopButton.interactable = value;
		StopText.color = value ? Color.white : StopButton.colors.disabledColor;
	}

	public override void OnEscapePressed()
	{
		//Disabled
	}

	public override void OnClose()
	{
		base.OnClose();
		_characterManager.ShowCharacters("SpinPopup");
	}
}
