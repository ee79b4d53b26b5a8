/*
 * Shows a free booster grant for one booster type and hands the boosters to the inventory when the
 * popup closes. Init stores the type. Start then turns on the matching icon and reads the grant
 * size from configuration. OnClose completes the matching claim tutorial, adds the boosters
 * through InventoryManager and starts a UI tween of them. The close and claim buttons both lead to
 * the same PopupManager.Hide call, so the grant happens however the player dismisses the popup.
 */
using com.calnero.localization;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using Match3;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using com.calnero.puzzlecafe;

public class BoosterClaimPopup : BasePopup
{
    [Inject]
    private InventoryManager _inventoryManager;
    
    [Inject]
    private UITweenHelper _uiTweenHelper;

    [Inject]
    private TutorialManager _tutorialManager;
    
    [Inject]
    private LocalizationManager _localizationManager;

    [Inject]
    private GameConfigurationManager _gameConfigurationManager;
    
    public GameObject bombFireworkObj;
    public GameObject doublePlaneObj;
    public GameObject rainbowObj;
    public GameObject hammerObj;
    public GameObject rainbowHammerObj;

    public Text popupTitle;
    public Text popupInfo;
    public Text amountText;

    /// <summary>
    /// Number of boosters granted, set in Start from a per-type configuration key with a default of
    /// 3 and reused in OnClose. If Start has not run before the popup closes, the grant is zero.
    /// </summary>
    private int buyAmount;


    private BoosterType boosterType;

    /// <summary>
    /// All five icons are hidden first so that only the one for boosterType stays visible. A type
    /// outside the switch leaves every icon hidden and buyAmount at 0.
    /// </summary>
    public void Start()
    {
        bombFireworkObj.gameObject.SetActive(false);
        doublePlaneObj.gameObject.SetActive(false);
        rainbowObj.gameObject.SetActive(false);
        hammerObj.gameObject.SetActive(false);
        rainbowHammerObj.gameObject.SetActive(false);
        switch (boosterType)
        {
            case BoosterType.BombAndFirework:
                bombFireworkObj.gameObject.SetActive(true);
                buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.BombAndFirework", 3);
                break;
            case BoosterType.DoublePlanes:
                doublePlaneObj.gameObject.SetActive(true);
                buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.DoublePlanes", 3);
                break;
            case BoosterType.Rainbow:
                rainbowObj.gameObject.SetActive(true);
                buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.Rainbow", 3);
                break;
            case BoosterType.Hammer:
                hammerObj.gameObject.SetActive(true);
                buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.Hammer", 3);
                break;
            case BoosterType.RainbowHammer:
                rainbowHammerObj.gameObject.SetActive(true);
                buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.RainbowHammer", 3);
                break;
        }
        
        // The enum name is appended to the key, so for Hammer the title key is
        // ui.popup.boostershop.title.Hammer. With the default amount, amountText then reads x3.
        popupTitle.text = _localizationManager.GetLocalizedString("ui.popup.boostershop.title."+boosterType);
        popupInfo.text = _localizationManager.GetLocalizedString("ui.popup.boostershop.info."+boosterType);
        amountText.text = "x"+ buyAmount;
    }


    /// <summary>
    /// Must be called before Start, which reads boosterType; this method only stores the value.
    /// </summary>
    public void Init(BoosterType boosterType)
    {
        this.boosterType = boosterType;
    }


    /// <summary>
    /// Routes to the claim path, so closing this way still grants the boosters in OnClose.
    /// </summary>
    public void CloseButtonClicked()
    {
        ClaimButtonClick();
    }

    public void ClaimButtonClick()
    {
        ClosePopup();
    }

    private void ClosePopup()
    {
        PopupManager.Hide<BoosterClaimPopup>();
    }
    /// <summary>
    /// Runs when PopupManager hides this popup. It marks the claim tutorial for this booster done,
    /// then sends a Booster exchange of buyAmount with 100017 and the type id. Finally it tweens
    /// the boosters out from bombFireworkObj's position, whatever the booster type.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        
        switch (boosterType)
        {
            case BoosterType.Hammer:
                _tutorialManager.CompleteTutorial(TutorialDataType.BoosterHammerClaim);
                break;
            case BoosterType.Rainbow:
                _tutorialManager.CompleteTutorial(TutorialDataType.BoosterRainbowClaim);
                break;
            case BoosterType.RainbowHammer:
                _tutorialManager.CompleteTutorial(TutorialDataType.BoosterRainbowHammerClaim);
                break;
            case BoosterType.BombAndFirework:
                _tutorialManager.CompleteTutorial(TutorialDataType.BoosterBombFireworkClaim);
                break;
            case BoosterType.DoublePlanes:
                _tutorialManager.CompleteTutorial(TutorialDataType.BoosterDoublePlaneClaim);
                break;
        }

        _inventoryManager.Process(new ExchangeData(ExchangeType.Booster, (int)boosterType, buyAmount), 100017, (int)boosterType, null);
        _uiTweenHelper.CreateBoosterTween(boosterType, bombFireworkObj.transform.position, buyAmount);
        
        bombFireworkObj.gameObject.SetActive(false);
        doublePlaneObj.gameObject.SetActive(false);
        rainbowObj.gameObject.SetActive(false);
        hammerObj.gameObject.SetActive(false);
        rainbowHammerObj.gameObject.SetActive(false);
    }
}
