/*
 * Shows a spin package's rewards in the serialized reward items, replacing the spin popup and
 * hiding the characters while it is open. Init must supply the package before Start runs. The
 * first click or escape press sends every item flying and hides the popup, and closing shows the
 * characters again.
 */
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using com.calnero.utils.Tween;
using Core.Constants;
using FluxCore.Core.Managers.ExchangeManager;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using BabyFood.Scripts.Core.Data;

public class JackpotPopup : BasePopup, IPointerClickHandler
{
    [Inject]
    private ExchangeManager _exchangeManager;

    [Inject]
    private CharacterManager _characterManager;

    [Inject]
    private com.calnero.localization.LocalizationManager _localizationManager;

    [SerializeField] 
    private List<SpinRewardItem> SpinRewardItems;

    private SpinPackage _package;

    private bool _closing;

    public void Init(SpinPackage package)
    {
        _package = package;
    }

    private void Start()
    {
        PopupManager.Hide<SpinPopup>();
        // Hidden under the key "SpinRewardPopup"; OnClose shows them again with the same key, so
        // the two strings must match.
        _characterManager.HideCharacters("SpinRewardPopup");
        for (var i = 0; i < _package.Rewards.Count; i++)
        {
            // Item i shows reward i, so the list needs at least as many items as the package has
            // rewards.
            SpinRewardItems[i].Init(_package.Rewards[i]);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_closing)
            return;
            
        _closing = true;
        foreach (var item in SpinRewardItems)
        {
            // Moved up to the popup's grandparent so that hiding the popup does not take the items
            // with it mid-flight.
            item.transform.parent = transform.parent.parent;
            item.FlyTween();
        }

        PopupManager.Hide<JackpotPopup>();
    }
    
    public override void OnClose()
    {
        base.OnClose();
        _characterManager.ShowCharacters("SpinRewardPopup");
    }
    
    public override void OnEscapePressed()
    {
        // The click handler never reads eventData, so passing null is enough to run the same
        // closing path.
        OnPointerClick(null);
    }
}
