/*
 * One skin tile in the skin selection UI. Clicking its button raises OnSelect with the tile. The
 * owner then calls SetSelectionMode, which shows the highlight and, unless this is the first
 * selection, the info box. Set(skinGroup, order, …) fills the name and either the "already
 * purchased" label or the price. Set(bool) prepares a tile with a blank name and no purchase
 * label.
 */
using System;
using System.Numerics;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using com.calnero.localization;
using com.calnero.localization.ui;
using FluxCore;
using Rewind;
using TMPro;
using Zenject;


public class SkinSelectionSkinItemUIController : MonoBehaviour
{
    [Inject] private SkinInfoManager _skinInfoManager;
    
    public GameObject infoboxBase;
    public LocalizedLabelUI itemName;
    public LocalizedLabelUI alreadyHave;
    
    public GameObject cost;
    public Text Price;
    public Button baseButton;
    public GameObject selectedBg;
    public Image thumbnail;
    public SkinSelectionTutorialArrowController tutorialArrow;

    public Action<SkinSelectionSkinItemUIController> OnSelect;
    
    /// <summary>
    /// While true, selecting the tile shows only the highlight, not the info box.
    /// </summary>
    private bool _isFirstSelection = true;
    
    private void Awake()
    {
        // Starts hidden whatever the prefab's state.
        selectedBg.SetActive(false);
        infoboxBase.SetActive(false);
        baseButton.onClick.AddListener(OnBaseButtonClick);
    }

    private void OnBaseButtonClick()
    {
        OnSelect?.Invoke(this);
    }
    
    public void SetSelectionMode(bool isSelected)
    {
        if (isSelected)
        {
            selectedBg.SetActive(true);
            if (!_isFirstSelection)
            {
                infoboxBase.SetActive(true);
            }
        }
        else
        {
            selectedBg.SetActive(false);
            infoboxBase.SetActive(false);
        }
    }

    public void SetSprite(Sprite sprite)
    {
        if(thumbnail!=null)
            thumbnail.sprite= sprite;
    }

    internal void Set(SkinGroup skinGroup, int order, bool isFirstSelection)
    {
        // order is used as a position in skinList, so an out-of-range value throws
        // ArgumentOutOfRangeException.
        itemName.SetLocalizationTextKey(skinGroup.skinList[order].name);
        _isFirstSelection = isFirstSelection;
        
        if (isFirstSelection)
        {
            infoboxBase.SetActive(false);
        }

        // The same order value is passed as the skin index for the unlock check.
        if (_skinInfoManager.IsSkinUnlocked(skinGroup.itemId, order))
        {
            alreadyHave.SetLocalizationTextKey("ui.skinSelection.alreadyPurchased");
            alreadyHave.gameObject.SetActive(true);
            cost.SetActive(false);
        }
        else
        {
            alreadyHave.gameObject.SetActive(false);
            cost.SetActive(true);
            // The absolute value is shown, so a stored price of -250 displays as "250".
            Price.text = Math.Abs(skinGroup.skinList[order].price.Value).ToString();
        }
    }

    internal void Set(bool isFirstSelection)
    {
        itemName.SetLocalizationTextKey(string.Empty);
        _isFirstSelection = isFirstSelection;

        if (isFirstSelection)
        {
            infoboxBase.SetActive(false);
        }
        
        // Unlike the other overload, this one leaves cost and Price unchanged.
        alreadyHave.gameObject.SetActive(false);
    }
    /// <summary>
    /// Hides the highlight and the info box. The labels keep their text.
    /// </summary>
    public void Clear()
    {
        selectedBg.SetActive(false);
        infoboxBase.SetActive(false);
    }
}
