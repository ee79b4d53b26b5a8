/*
 * Shows the active special offer: its description, countdown, discounted and pre-discount prices,
 * coin amount and any non-coin rewards. Start builds everything inside one try, and any exception
 * is logged and closes the popup instead of showing a partial offer. The offer signal is listened
 * to from Start until OnDestroy, and when the shown offer ends the buy button is disabled. Buying
 * starts the package purchase and closes the popup.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.utils;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using CalneroAnalytics;
using com.calnero.managers.exchangeManager;
using System;
using Core.Model;

public class SpecialOfferPopup : BasePopup
{
	[Inject]
	private SpecialOfferSignal _specialOfferSignal;

	[Inject]
	private SpecialOfferManager _specialOfferManager;

	[Inject]
	private FluxPaymentManager _fluxPaymentManager;

	[SerializeField]
	protected GameObject SingleLayout;
	[SerializeField]
	protected GameObject MultipleLayout;
	[SerializeField]
	protected Transform ItemContainer;
	[SerializeField]
	protected Button BuyButton;
	[SerializeField]
	protected Button CloseButton;
	[SerializeField]
	protected Text OldPrice;
	[SerializeField]
	protected Text NewPrice;
	[SerializeField]
	protected Text[] CoinAmounts;
	[SerializeField]
	protected com.calnero.localization.ui.LocalizedLabelUI Description;
	[SerializeField]
	protected com.calnero.localization.ui.LocalizedLabelUI OffAmount;
	[SerializeField]
	protected com.calnero.localization.ui.TimeDifferenceUI CountDownUi;

	[Header("Prefabs")]
	[SerializeField]
	protected BankPackageItem PackageItemPrefab;
	
	
	SpecialOffer _specialOffer;

	protected void Start()
	{
		try
		{
			CloseButton.onClick.AddListener(OnCloseButtonClicked);
			BuyButton.onClick.AddListener(OnBuyButtonClicked);
			_specialOfferSignal.Listen(OnSpecialOfferChanged);

			_specialOffer = _specialOfferManager.GetActiveSpecialOffer();

			var package = _specialOffer.PaymentPackage;
			List<ExchangeData> rewards;
			PaymentHandler.PackageToExchange(package, out rewards);
			// A package with no rewards is treated as an error, so the catch below closes the
			// popup.
			if (rewards.Count == 0)
				throw new ArgumentException();

			Description.SetLocalizationTextKey(_specialOffer.Description);
			CountDownUi.SetCountdown(_specialOfferManager.GetActiveOfferTimeLeft());

			var packageInfo = _fluxPaymentManager.GetProductInfo(package);
			// Rebuilds the pre-discount price from the store price and the percentage off. For
			// example, 4.99 at 50 off gives 4.99 × 100 / 50 = 9.98, which is then formatted as
			// currency with two decimals.
			float price = (float)packageInfo.localizedPrice * (100f / (100f - _specialOffer.OffAmount));
			OldPrice.text = price.RoundUp(2).ToString("c2");
			NewPrice.text = packageInfo.localizedPriceString;
			OffAmount.SetReplacementList(new string[] { "OffAmount", _specialOffer.OffAmount.ToString() });

			// The coin reward's amount fills every coin label in both layouts.
			var coinAmount = rewards.Find(e => e.Type == ExchangeType.Resource && e.SubType == (int)ResourceType.Coin).Value.ToString();
			CoinAmounts.ForEach(label => label.text = coinAmount);

			// A lone reward uses the single layout. Otherwise each non-coin reward gets an item in
			// the container, and the coins show through the labels above.
			if (rewards.Count == 1)
			{
				SingleLayout.SetActive(true);
				MultipleLayout.SetActive(false);
			}
			else
			{
				SingleLayout.SetActive(false);
				MultipleLayout.SetActive(true);
				var remainingRewards = rewards.Where(e => !(e.Type == ExchangeType.Resource && e.SubType == (int)ResourceType.Coin)).ToList();
				foreach (var reward in remainingRewards)
				{
					var item = Instantiate(PackageItemPrefab, ItemContainer);
					item.SetData(reward);
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			OnCloseButtonClicked();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_specialOfferSignal.Unlisten(OnSpecialOfferChanged);
	}

	private void OnSpecialOfferChanged(SpecialOffer specialOffer, bool isStarted)
	{
		// Only an end notice for the offer on screen matters; a start, or another offer's change,
		// is ignored.
		if (_specialOffer.Id == specialOffer.Id && !isStarted)
			BuyButton.interactable = false;
	}

	void OnCloseButtonClicked()
	{
		PopupManager.Hide<SpecialOfferPopup>();
	}

	void OnBuyButtonClicked()
	{
		_fluxPaymentManager.BuyPackage(_specialOffer.PaymentPackage);
		OnCloseButtonClicked();
	}
}
