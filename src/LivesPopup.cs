/*
 * Shows the player's lives in one of three states. Limitless shows the infinite image and a
 * countdown to its end; full shows no countdown; refilling shows the count and a countdown to the
 * next life. Start records the panel size, wires the close, send and ask buttons, claims the HUD,
 * renders once and re-renders on every life update. At zero lives outside limitless mode, a refill
 * button spends a fixed token amount and fills lives, or opens the bank when that fails; otherwise
 * the panel shrinks by the button's height.
 */
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LivesPopup : BasePopup
{
    [Inject]
    private LifeManager _lifeManager;
    [Inject]
    private InventoryManager _inventoryManager;
    [Inject]
    private SceneResourceHolder _sceneResourceHolder;
    [Inject]
    private LogManager _logManager;

    [SerializeField]
    private Button RefillButton;
    [SerializeField]
    private Button CloseButton;
    [SerializeField]
    private Button SendLifeButton;
    [SerializeField]
    private Button AskForLifeButton;
    [SerializeField]
    private LocalizedLabelUI Title;
    [SerializeField]
    private LocalizedLabelUI NextText;
    [SerializeField]
    private Text Life;
    [SerializeField]
    private Text RefillCost;
    [SerializeField]
    private TimeDifferenceUI Time;
    [SerializeField]
    private GameObject LivesFull;
    [SerializeField]
    private GameObject NextIn;
    [SerializeField]
    private Image InfiniteImage;

    private const string PopupName = "LivesPopup";
    private const string FullTitleTranslation = "ui.popup.lives.title.full";
    private const string RefillitleTranslation = "ui.popup.lives.title.refill";

    /// <summary>
    /// Size measured once in Start; every render sets sizeDelta from these, so repeated updates
    /// never shrink the panel cumulatively.
    /// </summary>
    private float initialHeight;
    private float initialWidth;
    private RectTransform rectTransform;
    private RectTransform refillRectTransform;

    /// <summary>
    /// Set by Init; when true, closing this popup shows NoStarPopup.
    /// </summary>
    private bool _openedByGetMoreStarPoup;

    /// <summary>
    /// Refill price stored as a negative exchange value; RefillCost displays it negated, e.g. -900
    /// shows as 900.
    /// </summary>
    private ExchangeData _refillCost = new ExchangeData(ExchangeType.Token, 1, -900);

    public void Init(bool openedByGetMoreStarPoup)
    {
        _openedByGetMoreStarPoup = openedByGetMoreStarPoup;
    }

    void Start()
    {
        rectTransform = gameObject.GetComponent<RectTransform>();
        refillRectTransform = RefillButton.GetComponent<RectTransform>();
        initialHeight = rectTransform.sizeDelta.y;
        initialWidth = rectTransform.sizeDelta.x;

        CloseButton.onClick.AddListener(Close);
        SendLifeButton.onClick.AddListener(SendLife);
        AskForLifeButton.onClick.AddListener(AskForLives);

        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.HideAllExceptTop(PopupName);
            _sceneResourceHolder.Hud.HideSettingsButton(PopupName);
            _sceneResourceHolder.Hud.DisableInteractions(PopupName);
            _sceneResourceHolder.Hud.SetChildIndexTopOfPopups(PopupName);
        }

        UpdateLivesProcess();
        // Subscribed after the first render; OnClose removes the handler.
        _lifeManager.OnLifeUpdate += UpdateLivesProcess;
    }

    private void Close()
    {
        PopupManager.Hide<LivesPopup>();
    }

    public override void OnClose()
    {
        base.OnClose();
        if (_openedByGetMoreStarPoup)
        {
            PopupManager.Show<NoStarPopup>();
        }
        _lifeManager.OnLifeUpdate -= UpdateLivesProcess;

        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.ShowAllExceptTop(PopupName);
            _sceneResourceHolder.Hud.ShowSettingsButton(PopupName);
            _sceneResourceHolder.Hud.EnableInteractions(PopupName);
        }
    }

    private void OnDestroy()
    {
        base.OnDestroy();

        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.SetChildIndexBelowOfPopups(PopupName);
        }
    }

    private void UpdateLivesProcess()
    {
        DisplayLifeGain();
    }

    private void RefillLives()
    {
        // Process reports whether the cost was applied; on false the bank popup opens and lives
        // are unchanged.
        if (_inventoryManager.Process(_refillCost, 200001) == true)
        {
            _logManager.logAction(200001);

            // Clearing the listeners stops further taps from running RefillLives again while the
            // popup closes.
            RefillButton.onClick.RemoveAllListeners();
            // Gains the number of lives GetMaxGainAmount reports as still missing.
            _lifeManager.GainLife(_lifeManager.GetMaxGainAmount(), 0, 0);

            Close();
        }
        else
        {
            PopupManager.Show<BankPopup>();
        }
    }

    private void AskForLives()
    {
        // false opens LifeRequestPopup in ask mode, and true in SendLife opens it in send mode.
        PopupManager.Show<LifeRequestPopup>(new LifeRequestPopupData("LifeRequestPopup", false));
        Close();
    }

    private void SendLife()
    {
        PopupManager.Show<LifeRequestPopup>(new LifeRequestPopupData("LifeRequestPopup", true));
        Close();
    }

    private void DisplayLifeGain()
    {
        // Read once before branching; used for the count text and the refill check below.
        int lifeCount = _lifeManager.GetLife();

        if (_lifeManager.IsLimitless)
        {
            InfiniteImage.gameObject.SetActive(true);
            LivesFull.gameObject.SetActive(false);
            NextIn.gameObject.SetActive(true);
            Life.gameObject.SetActive(false);
            Title.SetLocalizationTextKey("ui.popup.lives.title.infinite");
            NextText.SetLocalizationTextKey("ui.popup.lives.countdown.infinite");

            int remainingTime = _lifeManager.GetLimitlessRemainTime();

            Time.SetCountdown(remainingTime, 0.5f);
        }
        else
        {
            // Zero gainable lives means the count is at its cap: show the full state with no
            // countdown.
            if (_lifeManager.GetMaxGainAmount() == 0)
            {
                InfiniteImage.gameObject.SetActive(false);
                LivesFull.gameObject.SetActive(true);
                NextIn.gameObject.SetActive(false);
                Life.gameObject.SetActive(false);
                Title.SetLocalizationTextKey(FullTitleTranslation);
            }
            else
            {
                InfiniteImage.gameObject.SetActive(false);
                Title.SetLocalizationTextKey(RefillitleTranslation);
                NextText.SetLocalizationTextKey("ui.popup.lives.countdown.nextlifein");
                LivesFull.gameObject.SetActive(false);
                NextIn.gameObject.SetActive(true);
                Life.gameObject.SetActive(true);
                Life.text = lifeCount.ToString();

                int remainingTime = _lifeManager.GetNextUpdateRemainingTime();

                Time.SetCountdown(remainingTime, 0.5f);
            }

        }

        // Refill is offered only at zero lives outside limitless mode.
        if (lifeCount == 0 && !_lifeManager.IsLimitless)
        {
            RefillButton.gameObject.SetActive(true);
            // The listener is removed before adding so repeated life updates keep a single one.
            RefillButton.onClick.RemoveListener(RefillLives);
            RefillButton.onClick.AddListener(RefillLives);
            RefillCost.text = (-1 * _refillCost.Value).ToString();
            // Restores the full recorded height to make room for the refill button.
            rectTransform.sizeDelta = new Vector2(initialWidth, initialHeight);
        }
        else
        {
            // Otherwise the panel loses the refill button's height, e.g. 600 tall with a 120
            // button gives 480.
            rectTransform.sizeDelta = new Vector2(initialWidth, initialHeight - refillRectTransform.sizeDelta.y);
            RefillButton.gameObject.SetActive(false);
        }


    }

}
