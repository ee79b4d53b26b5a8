/*
 * Drives one purchasable bank package in the store. Init turns the Package into exchanges through
 * PaymentHandler and hides the whole object if that conversion fails. Otherwise it wires the buy
 * button, fills in the localized price, and then calls the two virtual fill steps for app data and
 * exchanges, which subclasses can override. BankPopup later toggles the button through BlockButton
 * and EnableButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Core.Model;
using FluxCore;
using com.calnero.managers.exchangeManager;
using UnityEngine.U2D;

public class BankPackageBase : MonoBehaviour
{
    [SerializeField]
    protected Button BuyButton;

    [SerializeField]
    protected Text CoinAmountLabel;    

    [SerializeField]
    protected Text PriceLabel;

    [SerializeField]
    protected Image PackageImage;

    [SerializeField]
    protected Transform BadgePlaceHolder;


    public virtual void Init(Package data, FluxPaymentManager paymentManager, BankPopup bankPopup)
    {
        List<ExchangeData> exchanges;
        bool successWhenConvert = PaymentHandler.PackageToExchange(data, out exchanges);
        if (!successWhenConvert)
        {
            // Returns before any listener is attached, so a package that cannot convert stays
            // hidden and inert.
            gameObject.SetActive(false);
            return;
        }

        BuyButton.onClick.AddListener
        (
            delegate
            {
                // Blocks all of the popup's buttons before starting the purchase, which keeps a
                // second package from being bought while this one is pending.
                bankPopup.BlockButtons();
                paymentManager.BuyPackage(data);
            }
        );

        PriceLabel.text = paymentManager.GetProductInfo(data).localizedPriceString;

        // Init with PackageAppData
        InitAppData(data.GetAppData());

        // Init with ExchangeData
        InitExchangeData(exchanges);
    }

    /// <summary>
    /// Skips the atlas lookup when SpriteName is null or empty, leaving the prefab's own sprite.
    /// When a name is set, the atlas is loaded from Resources on each call.
    /// </summary>
    protected virtual void InitAppData(PackageAppData appData)
    {
        if (!string.IsNullOrEmpty(appData.SpriteName))
        {
            var atlas = Resources.Load<SpriteAtlas>("Atlases/BankPopupAtlas");
            PackageImage.sprite = atlas.GetSprite(appData.SpriteName);
        }

    }

    protected virtual void InitExchangeData(List<ExchangeData> exchanges)
    {
        // Takes the first Money reward of subtype 1 and shows its Value as the coin count.
        var coinExchange = exchanges.Find(r => r.Type == ExchangeType.Money && r.SubType == 1);

        CoinAmountLabel.text = coinExchange.Value.ToString();
    }

    /// <summary>
    /// Toggles the Button component's enabled flag rather than its interactable flag.
    /// </summary>
    public void BlockButton()
    {
        BuyButton.enabled = false;
    }

    public void EnableButton()
    {
        BuyButton.enabled = true;
    }

    public Vector3 GetBadgePosition()
    {
        return BadgePlaceHolder.transform.position;
    }


}
