/*
 * Shows the popup that appears when the player runs out of moves and offers extra moves, and
 * possibly boosters, for coins. On Start it wires both buttons, spawns a booster shop HUD beside
 * the popup and lists the remaining targets. It picks the offer tier from the number of extra-move
 * purchases the metrics record. Playing on buys the offer or opens the bank. Closing records a
 * loss and sends the player to the main scene, a booster recommendation or the level entry popup.
 */
using System.Collections.Generic;
using com.calnero.managers.inventoryManager;
using FluxCore;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class LevelOutOfMovesPopup : BasePopup
{
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private LifeManager _lifeManager;
    [Inject] private LoadingManager _loadingManager;
    [Inject] private LevelManager _levelManager;
    [Inject] private Match3ResultTracker _match3ResultTracker;
    [Inject] private OutOfMovesOfferManager _outOfMovesOfferManager;

    [SerializeField] private Button CloseButton;
    [SerializeField] private Button PlayOnButton;
    [SerializeField] private Transform RemainPanel;
    [SerializeField] private LevelRemainItem LevelRemainItemPrefab;
    [SerializeField] private Text priceText;
    [SerializeField] private Text moreMoveCountText;
    public OutOfMovesOfferLayoutsController offerLayoutsController;

    public GameObject boosterShopHudPrefab;
    BoosterShopHud boosterShopHud;

    private int _level;
    private List<TargetModel> _targets;
    private OutOfMovesOfferInfo offerInfo;

    private void Start()
    {
        CloseButton.onClick.AddListener(CloseButtonClicked);
        PlayOnButton.onClick.AddListener(PlayButtonClicked);

        // The HUD is parented two levels up, outside this popup, and made the last sibling so it
        // draws above it. It does not live under this object, so ClosePopup destroys it
        // separately.
        boosterShopHud = Instantiate(boosterShopHudPrefab, transform.parent.parent).GetComponent<BoosterShopHud>();
        boosterShopHud.transform.SetAsLastSibling();
        boosterShopHud.popupManager = PopupManager;
        boosterShopHud.inventoryManager = _inventoryManager;
        boosterShopHud.Init();
        boosterShopHud.Show();

        foreach (var target in TargetManager.Instance.currentTargets)
        {
            var item = Instantiate(LevelRemainItemPrefab, RemainPanel, false);
            item.Init(target);
            item.GetComponent<TargetItemViewUI>().SetDropType(target);
        }

        // Tiers start at 1. With no earlier purchases the count is 0 and tier 1 is requested;
        // after two purchases, tier 3.
        offerInfo = _outOfMovesOfferManager.GetOfferInfo(MetricsManager.Instance.GetExtraMoveBuyCount() + 1);

        offerLayoutsController.SetOffer(offerInfo);
        priceText.text = offerInfo.coinPrice.ToString();
        moreMoveCountText.text = "+" + offerInfo.moveAmount;
    }

    public void Init()
    {

    }

    private void CloseButtonClicked()
    {
        MetricsManager.Instance.SendLevelFailLogs();

        if (_levelManager.IsEditorMode())
        {
            _levelManager.ClearAll();
            SceneManager.LoadSceneAsync("Match3EditorScene");
        }
        else
        {
            // The popup's actual hide waits for the HUD's hide animation, but the steps below run
            // straight away.
            ClosePopup();
            _levelManager.HideBoard();

            var hud = GameObject.Find("LeftPanel");

            if (hud != null)
            {
                hud.SetActive(false);
            }

            _match3ResultTracker.OnMatch3End(
                false,
                LimitManager.Instance.GetRemainingMoves(),
                _levelManager.currentLevelData.moveLimit);

            // With zero lives the flow returns to the main scene. Otherwise a recommended booster
            // popup, if there is one, takes the place of the level entry popup for the same level.
            if (_lifeManager.GetLife() == 0)
            {
                _loadingManager.LoadMainScene();
            }
            else
            {
                var recommendedBooster = BoosterManager.Instance.CheckRecommendation();

                if (recommendedBooster != BoosterType.None)
                {
                    PopupManager.Show<BoosterRecommendationPopup>().Init(recommendedBooster);
                }

                else
                {
                    PopupManager.Show<LevelEnterPopup>().Init(_levelManager.levelToLoad, true);
                }
            }
        }
    }

    #region Play

    private void PlayButtonClicked()
    {
        // When the purchase fails the popup stays open and the bank popup is shown on top of it.
        if (_outOfMovesOfferManager.PurchaseOffer(offerInfo))
        {
            ClosePopup();
        }
        else
        {
            PopupManager.Show<BankPopup>();
        }
    }

    #endregion

    /// <summary>
    /// Hides the HUD first, then in its completion callback destroys it, clears the reference and
    /// hides this popup. Without a HUD the popup is hidden at once.
    /// </summary>
    private void ClosePopup()
    {
        if (boosterShopHud != null)
        {
            boosterShopHud.Hide(() =>
            {
                Destroy(boosterShopHud.gameObject);
                boosterShopHud = null;
                PopupManager.Hide<LevelOutOfMovesPopup>();
            });
        }
        else
        {
            PopupManager.Hide<LevelOutOfMovesPopup>();
        }
    }
}
