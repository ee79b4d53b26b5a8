/*
 * Confirmation popup whose OK button closes it. When it is opened with PaymentSuccessPopupData
 * that holds the bought package, it parses the package's app data JSON and shows the named sprite
 * from the bank popup atlas.
 */
using Core.Model;
using Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class PaymentSuccessPopup : BasePopup
{
    [SerializeField]
    protected Button OkButton;
    [SerializeField]
    protected Image PackageImage;

    private PaymentSuccessPopupData _popupData;

    public PaymentSuccessPopup() : base()
    {

    }

    protected void Start() {
        OkButton.onClick.AddListener(() => PopupManager.Hide<PaymentSuccessPopup>());

        // The as-cast yields null for any other PopupData type, which leaves the image unchanged.
        _popupData = Data as PaymentSuccessPopupData;

        if (_popupData != null && _popupData.BoughtPackage != null) {
            var appData = JsonSupport.LoadFromString<BankPackageAppData>(_popupData.BoughtPackage.appData);
            if (!String.IsNullOrEmpty(appData.SpriteName))
            {
                var atlas = Resources.Load<UnityEngine.U2D.SpriteAtlas>("Atlases/BankPopupAtlas");
                PackageImage.sprite = atlas.GetSprite(appData.SpriteName);
            }
        }
    }
}
