/*
 * Recommends one booster before a level. Init must set the booster type before Start runs; Start
 * then shows the matching icon and the localized info text keyed by the type name. Using the
 * booster reopens the level entry popup with it preselected when the inventory holds at least one;
 * otherwise it opens the booster shop for that type. Closing also returns to level entry, without
 * preselection.
 */
using com.calnero.localization;
using com.calnero.managers.inventoryManager;
using Match3;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class BoosterRecommendationPopup : BasePopup
{
    [Inject]
    private InventoryManager inventoryManager;
    [Inject]
    private LocalizationManager _localizationManager;
    [Inject]
    private LevelManager _levelManager;

    public GameObject bombFireworkObj;
    public GameObject doublePlaneObj;
    public GameObject rainbowObj;

    public Text popupTitle;
    public Text popupInfo;

    private BoosterType boosterType;

    public BoosterRecommendationPopup() : base()
    {

    }

    public void Init(BoosterType boosterType)
    {
        this.boosterType = boosterType;
    }

    public void Start()
    {
        bombFireworkObj.gameObject.SetActive(false);
        doublePlaneObj.gameObject.SetActive(false);
        rainbowObj.gameObject.SetActive(false);

        // Any type other than the three listed leaves every icon hidden.
        switch (boosterType)
        {
            case BoosterType.BombAndFirework:
                bombFireworkObj.gameObject.SetActive(true);
                break;
            case BoosterType.DoublePlanes:
                doublePlaneObj.gameObject.SetActive(true);
                break;
            case BoosterType.Rainbow:
                rainbowObj.gameObject.SetActive(true);
                break;
        }

        // The key is built from the enum name; for example, BoosterType.Rainbow gives
        // ui.popup.boosterrecommendation.info.Rainbow.
        popupInfo.text = _localizationManager.GetLocalizedString("ui.popup.boosterrecommendation.info." + boosterType.ToString());
    }

    public void CloseButtonClicked()
    {
        ClosePopup();
    }

    public void UseButtonClicked()
    {
        if(inventoryManager.GetValue(ExchangeType.Booster, (int)boosterType) > 0)
        {
            PopupManager.Hide<BoosterRecommendationPopup>();
            var popup = PopupManager.Show<LevelEnterPopup>();
            // The level comes from LevelManager.levelToLoad, so the same level the player was
            // entering is reopened.
            popup.Init(_levelManager.levelToLoad, true);
            popup.PreSelectBoosters(new List<BoosterType>() { boosterType });
        }
        else
        {
            // This popup is not hidden here and stays open under the shop.
            PopupManager.Show<BoosterShopPopup>().Init(boosterType);
        }
    }

    private void ClosePopup()
    {
        PopupManager.Hide<BoosterRecommendationPopup>();
        var popup = PopupManager.Show<LevelEnterPopup>();
        popup.Init(_levelManager.levelToLoad, true);
    }
}
