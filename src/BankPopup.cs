/*
 * Builds the shop popup from the payment manager's package list. At most two special offers and
 * four coin packs are created in their layouts, each with this popup as its owner, and their
 * badges are placed at the end of the frame. The popup registers as a payment delegate, so
 * BlockButtons, called while a purchase is pending, is undone by UnblockButtons when the manager
 * reports success or failure. While the popup is open it drives the HUD through two short DOTween
 * sequences keyed by the popup name, one on Start and one on close, and it turns HUD interaction
 * back on when destroyed.
 */
using com.calnero.managers;
using Core;
using Core.Model;
using DG.Tweening;
using FluxCore;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Package = Core.Model.Package;

public class BankPopup : BasePopup, IPaymentSubscriber
{
    [Inject]
    private FluxPaymentManager _fluxPaymentManager;
    [Inject]
    private SceneResourceHolder _sceneResourceHolder;

    [SerializeField]
    protected Button CloseButton;
    [SerializeField]
    protected LayoutGroup SpecialPackageLayout;
    [SerializeField]
    protected LayoutGroup BankPackageLayout;

    [SerializeField]
    protected GameObject BadgeSale;
    [SerializeField]
    protected GameObject BadgeMostPopular;
    [SerializeField]
    protected GameObject BadgeBestPrice;

    [Header("Prefabs")]
    [SerializeField]
    protected BankPackage BankPackagePrefab;
    [SerializeField]
    protected BankSpecialPackage SpecialPackagePrefab;
    [SerializeField]
    protected BankSpecialPackage SpecialPackageOrangePrefab;

    /// <summary>
    /// Every spawned package view is kept here so BlockButtons and UnblockButtons can reach all of
    /// them; the shown code only ever adds to these lists.
    /// </summary>
    private List<BankSpecialPackage> _bankSpecialPackages = new List<BankSpecialPackage>();
    private List<BankPackage> _bankPackages = new List<BankPackage>();
    /// <summary>
    /// Kept so OnClose can finish the opening HUD transition before it starts the closing one.
    /// </summary>
    private Sequence _hudOpenSequence;
    /// <summary>
    /// The same key is passed to every HUD call made by this popup.
    /// </summary>
    private const string PopupName = "BankPopup";

    public BankPopup() : base() {
    }

    protected void Start() {
        var packages = _fluxPaymentManager.GetPackages();
        // The special row takes the starter pack with the lowest displayOrder, if there is one,
        // then fills with "pack" entries: one when a starter pack was found, two otherwise. The
        // row therefore holds at most two offers; for example, no starter pack and three packs
        // gives the two lowest-ordered packs.
        var specialPackages = packages.Where((p) => p.category == "starter_pack").OrderBy((p) => p.displayOrder).Take(1).ToList();
        specialPackages.AddRange(packages.Where((p) => p.category == "pack").OrderBy((p) => p.displayOrder).Take(specialPackages.Count > 0 ? 1 : 2).ToList());
        // Only the four lowest-ordered coin packages are shown; any others are dropped.
        var coinPackages = packages.Where((p) => p.category == "coin").OrderBy((p) => p.displayOrder).Take(4).ToList();

        foreach (var p in specialPackages)
        {
            BankSpecialPackage package;
            var appData = p.GetAppData();

            // Offers whose app data says "orange" use the orange prefab; any other value uses the
            // default prefab.
            switch (appData.BackgroundColor)
            {
                case "orange":
                    package = GameObject.Instantiate(SpecialPackageOrangePrefab, SpecialPackageLayout.transform);
                    break;
                default:
                    package = GameObject.Instantiate(SpecialPackagePrefab, SpecialPackageLayout.transform);
                    break;
            }
            
            package.Init(p, _fluxPaymentManager, this);
            var localPackage = p;
            // Badge placement is deferred to the end of the frame, so GetBadgePosition is read
            // after this Start call has finished rather than right after instantiation.
            this.CallEndOfFrame(() => CheckAndSetBadge(package, localPackage));
            _bankSpecialPackages.Add(package);
        }

        foreach (var p in coinPackages)
        {
            var package = GameObject.Instantiate(BankPackagePrefab, BankPackageLayout.transform);

            package.Init(p, _fluxPaymentManager, this);
            var localPackage = p;
            this.CallEndOfFrame(() => CheckAndSetBadge(package, localPackage));
            _bankPackages.Add(package);
        }

        CloseButton.onClick.AddListener(Close);

        // Registered here and removed in OnClose through CancelSubscription.
        Subscribe();

        // HUD steps run only when the scene has a HUD. Interactions are disabled at once; the hide
        // and show steps are sequenced.
        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.DisableInteractions(PopupName);
            _hudOpenSequence = DOTween.Sequence();
            _hudOpenSequence.AppendCallback(() => {
                _sceneResourceHolder.Hud.Hide(PopupName);
                _sceneResourceHolder.Hud.HideSettingsButton(PopupName);
                // for escape press with UIManager
                _sceneResourceHolder.Hud.SetChildIndexTopOfPopups(PopupName);
            });
            // Quarter-second gap between hiding the HUD and showing it again in coin-only mode.
            _hudOpenSequence.AppendInterval(0.25f);
            _hudOpenSequence.AppendCallback(() => {
                _sceneResourceHolder.Hud.Show(PopupName); 
                _sceneResourceHolder.Hud.HideAllExceptTop(PopupName);
                _sceneResourceHolder.Hud.SetCoinOnlyMode(PopupName); });
        }
    }

    public override void OnClose() {
        base.OnClose();
        CancelSubscription();

        if (_sceneResourceHolder.Hud != null)
        {
            // Completing the open sequence with its callbacks makes sure its hide and show steps
            // have run before the close sequence reverses them, even when the popup closes within
            // 0.25 s.
            _hudOpenSequence.Complete(true);
            var hudCloseSequence = DOTween.Sequence();
            hudCloseSequence.AppendCallback(() => _sceneResourceHolder.Hud.Hide(PopupName));
            hudCloseSequence.AppendInterval(0.25f);
            hudCloseSequence.AppendCallback(() => {
                _sceneResourceHolder.Hud.Show(PopupName);
                _sceneResourceHolder.Hud.ShowSettingsButton(PopupName);
                // for escape press with UIManager
                _sceneResourceHolder.Hud.SetChildIndexBelowOfPopups(PopupName);
                _sceneResourceHolder.Hud.ShowAllExceptTop(PopupName);
                _sceneResourceHolder.Hud.ResetCoinOnlyMode(PopupName);
            });
        }
    }

    /// <summary>
    /// Interactions are restored here rather than in OnClose, so the HUD stays non-interactive
    /// until the popup object is destroyed. base.OnDestroy runs OnClose if the popup was destroyed
    /// without it.
    /// </summary>
    private void OnDestroy() {
        base.OnDestroy();

        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.EnableInteractions(PopupName);
        }
    }

    /// <summary>
    /// Called while a purchase is in progress. It shows the loading panel and disables the close
    /// button and every package button until a payment callback arrives.
    /// </summary>
    public void BlockButtons() {
        LoadingPanel.Show();
        CloseButton.enabled = false;
        foreach (var p in _bankPackages)
        {
            p.BlockButton();
        }
        foreach (var p in _bankSpecialPackages)
        {
            p.BlockButton();
        }
    }

    public void UnblockButtons() {
        LoadingPanel.Hide();
        CloseButton.enabled = true;
        foreach (var p in _bankPackages)
        {
            p.EnableButton();
        }
        foreach (var p in _bankSpecialPackages)
        {
            p.EnableButton();
        }   
    }

    public void Close() {
        PopupManager.Hide<BankPopup>();
    }

    /// <summary>
    /// Both payment outcomes only restore the buttons; neither result is shown here.
    /// </summary>
    public void OnPaymentSuccess(Package package)
    {
        UnblockButtons();
    }

    public void OnPaymentFailed(Package package, bool isUserCanceled)
    {
        UnblockButtons();
    }

    public void Subscribe() {
        _fluxPaymentManager.AddDelegate(this);
    }

    public void CancelSubscription() {
        // The null check lets this run from OnClose even when the injected manager is missing.
        if (_fluxPaymentManager != null) {
            _fluxPaymentManager.RemoveDelegate(this);
        }
    }

    /// <summary>
    /// There is one badge object per kind, so each package with a flag moves that badge to its own
    /// position, and the callback that runs last wins. For example, two coin packs marked BestPrice
    /// leave the badge on the later one.
    /// </summary>
    private void CheckAndSetBadge(BankPackageBase packageBase, Core.Model.Package packageData)
    {
        var packageAppData = packageData.GetAppData();
        if (packageAppData.BestPrice)
        {
            BadgeBestPrice.transform.position = packageBase.GetBadgePosition();
            BadgeBestPrice.SetActive(true);
        }
        if (packageAppData.MostPopular)
        {
            BadgeMostPopular.transform.position = packageBase.GetBadgePosition();
            BadgeMostPopular.SetActive(true);
        }
        if (packageAppData.IsSale)
        {
            BadgeSale.transform.position = packageBase.GetBadgePosition();
            BadgeSale.SetActive(true);
        }
    }
}
