/*
 * Sells a pack of one booster type for coins. Init stores the type. Start shows the matching icon,
 * reads price and pack size from configuration and spawns a BoosterShopHud coin counter beside the
 * popup. BuyButtonClicked either pays and grants the boosters or opens BankPopup when coins run
 * short. Closing slides the HUD away first, then destroys it and hides the popup, and OnClose
 * unlocks user actions when the match-3 scene is active.
 */
using System.Collections.Generic;
using com.calnero.localization;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using FluxCore;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class BoosterShopPopup : BasePopup
{
    [Inject]
    private InventoryManager _inventoryManager;

    [Inject]
    private LifeManager _lifeManager;

    [Inject]
    private GameConfigurationManager _gameConfigurationManager;

    [Inject]
    private LocalizationManager _localizationManager;
    
    [Inject]
    private LogManager _logManager;
    
    [Inject]
    private MockScoreManager _mockScoreManager;
    

    public GameObject boosterShopHudPrefab;

    public GameObject bombFireworkObj;
    public GameObject doublePlaneObj;
    public GameObject rainbowObj;
    public GameObject hammerObj;
    public GameObject rainbowHammerObj;

    public Text amountText;
    public Text popupTitle;
    public Text popupInfo;
    public Text priceText;

    private BoosterShopHud boosterShopHud;

    private BoosterType boosterType;

    /// <summary>
    /// Both values come from configuration in Start. With the defaults, a Rainbow pack costs 900
    /// for 3 and a RainbowHammer pack costs 3800 for 3.
    /// </summary>
    private int price, buyAmount;

    /// <summary>
    /// Must run before Start, which reads boosterType.
    /// </summary>
    public void Init(BoosterType boosterType)
    {
        this.boosterType = boosterType;
    }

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
                price = _gameConfigurationManager.GetIntConfiguration("Price.Booster.BombAndFirework", 1900);
                buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.BombAndFirework", 3);
                break;
            case BoosterType.DoublePlanes:
                doublePlaneObj.gameObject.SetActive(true);
                price = _gameConfigurationManager.GetIntConfiguration("Price.Booster.DoublePlanes", 1900);
                buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.DoublePlanes", 3);
                break;
            case BoosterType.Rainbow:
                rainbowObj.gameObject.SetActive(true);
                price = _gameConfigurationManager.GetIntConfiguration("Price.Booster.Rainbow", 900);
                buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.Rainbow", 3);
                break;
            case BoosterType.Hammer:
                hammerObj.gameObject.SetActive(true);
                price = _gameConfigurationManager.GetIntConfiguration("Price.Booster.Hammer", 1900);
                buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.Hammer", 3);
                break;
            case BoosterType.RainbowHammer:
                rainbowHammerObj.gameObject.SetActive(true);
                price = _gameConfigurationManager.GetIntConfiguration("Price.Booster.RainbowHammer", 3800);
                buyAmount = _gameConfigurationManager.GetIntConfiguration("BuyAmount.Booster.RainbowHammer", 3);
                break;
        }

        popupTitle.text = _localizationManager.GetLocalizedString("ui.popup.boostershop.title." + boosterType);
        popupInfo.text = _localizationManager.GetLocalizedString("ui.popup.boostershop.info." + boosterType);
        amountText.text = "x" + buyAmount;

        priceText.text = price.ToString();

        // The HUD goes under the popup's grandparent and is moved to the last sibling so it draws
        // on top of the other children there. Its managers are assigned before Init because Init
        // subscribes to inventoryManager.
        boosterShopHud = Instantiate(boosterShopHudPrefab, transform.parent.parent).GetComponent<BoosterShopHud>();
        boosterShopHud.transform.SetAsLastSibling();
        boosterShopHud.popupManager = PopupManager;
        boosterShopHud.inventoryManager = _inventoryManager;
        boosterShopHud.Init();
        boosterShopHud.Show();
    }


    public void CloseButtonClicked()
    {
        ClosePopup();
    }


    public void BuyButtonClicked()
    {
        // Coins equal to the price are enough: with 1900 coins, a Hammer pack at 1900 goes through
        // and the coin exchange carries -1900.
        if (_inventoryManager.GetValue(ExchangeType.Coin, (int)ScoreType.Instant) >= price)
        {
            // Hammer and RainbowHammer are logged under 100012 with extras built by
            // MetricsManager, and each call makes its own extras. Other types are logged under
            // 100011 with one dictionary holding level, life and the Max coin value under the key
            // star.
            if (boosterType == BoosterType.Hammer || boosterType == BoosterType.RainbowHammer)
            {
                _inventoryManager.Process(
                    new ExchangeData(ExchangeType.Coin, (int)ScoreType.Instant, -price),
                    100012,
                    (int)boosterType, MetricsManager.Instance.GenerateLogExtras());

                _inventoryManager.Process(
                    new ExchangeData(ExchangeType.Booster, (int)boosterType, buyAmount),
                    100012,
                    (int)boosterType, MetricsManager.Instance.GenerateLogExtras());
                _logManager.logAction(100012, (int)boosterType, MetricsManager.Instance.GenerateLogExtras());
            }
            else
            {
                Dictionary<string, object> extras = new Dictionary<string, object>();
                extras.Add("level", _mockScoreManager.GetLevel());
                extras.Add("life", _lifeManager.GetLife());
                extras.Add("star", _inventoryManager.GetValue(ExchangeType.Coin, ScoreType.Max));
                
                // Coins are taken before the boosters are added, and both exchanges and the log
                // entry share one extras dictionary.
                _inventoryManager.Process(new ExchangeData(ExchangeType.Coin, (int)ScoreType.Instant, -price),
                    100011, (int)boosterType, extras);

                _inventoryManager.Process(new ExchangeData(ExchangeType.Booster, (int)boosterType, buyAmount),
                    100011, (int)boosterType, extras);
                _logManager.logAction(100011, (int)boosterType, extras);
            }

            // ClosePopup only starts the HUD slide, so the refreshes below run while the popup is
            // still shown.
            ClosePopup();

            // Views that show booster counts are refreshed right after the purchase: the level
            // entry popup if it is open, and BoosterManager when Match3Scene is active.
            if (PopupManager.IsOpen<LevelEnterPopup>())
            {
                PopupManager.GetActivePopup<LevelEnterPopup>().RefreshViewsAfterBuy();
            }

            if (SceneManager.GetActiveScene().name == "Match3Scene")
            {
                BoosterManager.Instance.RefreshViewsAfterBuy();
            }
        }
        else
        {
            PopupManager.Show<BankPopup>();
        }
    }

    /// <summary>
    /// When a HUD exists, the popup is hidden only in the Hide callback after the 0.1 second slide.
    /// The field is then set to null, so a later close takes the direct path.
    /// </summary>
    private void ClosePopup()
    {
        if (boosterShopHud != null)
        {
            boosterShopHud.Hide(() =>
            {
                Destroy(boosterShopHud.gameObject);
                boosterShopHud = null;
                
                PopupManager.Hide<BoosterShopPopup>();
            });
        }
        else
        {
            PopupManager.Hide<BoosterShopPopup>();
        }
    }

    /// <summary>
    /// User actions are unlocked only in Match3Scene, whichever button closed the popup.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        if (SceneManager.GetActiveScene().name == "Match3Scene")
        {
            StateManager.Instance.UnlockUserActions();
        }
    }
}
