/*
 * Drives a skin picker panel that previews and then commits a skin choice, either for one map item
 * or for every item in a skin set. The caller passes data through one of the SetData overloads,
 * and Start then wires the buttons, slot and item-interaction events. Start also fills the slots
 * through RefreshState and slides the panel in. Selecting a slot applies the skin to the item or
 * items right away as a preview. Confirm unlocks, buys and records the choice through the skin
 * info and inventory managers, while cancel puts back the skin that was active when the picker
 * opened. Both paths end in StartHideSequence, which slides the panel out, destroys it, restores
 * the HUD and signals the exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class SkinSelectionUIController : MonoBehaviour
{
    [Inject] SkinSelectionSignal _skinSelectionSignal;
    [Inject] AreaDataManager _areaDataManager;
    [Inject] InventoryManager _inventoryManager;
    [Inject] UITweenHelper _uiTweenHelper;
    [Inject] com.calnero.sounds.SoundManager _soundManager;
    [Inject] SkinInfoManager _skinInfoManager;
    [Inject] LogManager _logManager;
    [Inject] HudController _hudController;
    [Inject] ItemInteractionManager _itemInteractionManager;

    public Button cancelButton;
    public Button confirmButton;
    public GameObject selectionBase;

    /// <summary>
    /// The position of a slot in this list is the skin index it stands for; that index is passed to
    /// SetSkin and to the skin info manager.
    /// </summary>
    public List<SkinSelectionSkinItemUIController> skinItemControllerList = new List<SkinSelectionSkinItemUIController>();

    /// <summary>
    /// Chooses which data the rest of the class reads: _skinController in single-item mode, or
    /// _skinControllerList with _skinSetData in set mode.
    /// </summary>
    bool _isInMultipleSkinSetMode = false;

    SkinSetData _skinSetData;
    MapItemSkinController _skinController;
    List<MapItemSkinController> _skinControllerList;

    /// <summary>
    /// The single item's active skin when SetData ran; cancel, a tap outside the picker and a
    /// switch to another item all put this skin back.
    /// </summary>
    int _skinControllerSelectedIndex = -1;
    /// <summary>
    /// The slot currently highlighted and previewed; it stays -1 until one of the SetData overloads
    /// sets it.
    /// </summary>
    int _selectedIndex = -1;
    bool _isTutorialShown = false;
    /// <summary>
    /// Stays false until the end of Start, so a SetData call made before Start only stores data and
    /// leaves the refresh to Start.
    /// </summary>
    bool _isInitialized = false;

    /// <summary>
    /// Resting anchored positions captured in Start; the show and hide tweens move relative to them
    /// by 200 units.
    /// </summary>
    Vector2 _selectionBasePos;
    Vector2 _cancelButtonPos;
    Vector2 _confirmButtonPos;

    protected void Start()
    {
        // The hide sequence removes this subscription again, so each picker handles item taps only
        // while it is open.
        _itemInteractionManager.interactionSignal += OnItemInteraction;

        _selectionBasePos = selectionBase.GetComponent<RectTransform>().anchoredPosition;
        _cancelButtonPos = cancelButton.GetComponent<RectTransform>().anchoredPosition;
        _confirmButtonPos = confirmButton.GetComponent<RectTransform>().anchoredPosition;

        cancelButton.onClick.AddListener(OnCancelButtonClick);
        confirmButton.onClick.AddListener(OnConfirmButtonClick);

        foreach (var skinItemController in skinItemControllerList)
        {
            skinItemController.OnSelect += OnSkinItemSelect;
        }
        // RefreshState reads the mode data, so one of the SetData overloads must have run before
        // Start.
        RefreshState();

        _isInitialized = true;
        // The flag is set before the show starts, so later SetData calls refresh the slots at
        // once.
        StartShowSequence();
    }

    protected void Update()
    {
        // Escape acts as cancel only while the cancel button is shown; RefreshState hides it in
        // set mode and on an item's first selection.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (cancelButton.gameObject.activeSelf)
            {
                cancelButton.onClick.Invoke();
            }
        }
    }

    void OnItemInteraction(ItemInteractionData interactionData)
    {
        // A tap on a non-skinned item closes the picker and instantly puts back the original skin.
        // In set mode a skin must be confirmed, so such a tap does not close the picker.
        if (interactionData.itemRegister.mainController != null && !interactionData.itemRegister.mainController.IsSkinnedItem())
        {
            if (_isInMultipleSkinSetMode)
            {
                return;
            }
            _skinController.SetSkin(_skinControllerSelectedIndex, true);
            StartHideSequence();
        }
    }

    /// <summary>
    /// Plays a sound, hides any tutorial arrows and highlights only the tapped slot. The preview is
    /// applied only when the selection changes, so tapping the highlighted slot again leaves the
    /// skin untouched.
    /// </summary>
    void OnSkinItemSelect(SkinSelectionSkinItemUIController selected)
    {
        CheckTutorialEnd();
        _soundManager.PlaySound("8", false);
        for (int i = 0; i < skinItemControllerList.Count; i++)
        {
            if (skinItemControllerList[i] == selected)
            {
                if (_selectedIndex != i)
                {
                    _selectedIndex = i;
                    skinItemControllerList[i].SetSelectionMode(true);
                    SetSkin(i, false);
                }
            }
            else
            {
                skinItemControllerList[i].SetSelectionMode(false);
            }
        }
    }

    /// <summary>
    /// In set mode every item in the set gets the same skin index.
    /// </summary>
    void SetSkin(int index, bool isInstant)
    {
        if (!_isInMultipleSkinSetMode)
        {
            _skinController.SetSkin(index, isInstant);
        }
        else
        {
            foreach (var skinController in _skinControllerList)
            {
                skinController.SetSkin(index, isInstant);
            }
        }
    }

    /// <summary>
    /// Clears the highlights, then commits _selectedIndex. In set mode the set-level action is
    /// logged once, and each item is then confirmed on its own with the same index.
    /// </summary>
    void OnConfirmButtonClick()
    {
        foreach (var skinItemController in skinItemControllerList)
        {
            skinItemController.SetSelectionMode(false);
        }

        if (!_isInMultipleSkinSetMode)
        {
            ConfirmSkin(_skinController, _selectedIndex);
        }
        else
        {
            ActionLogSkinSetSelectionFirstTime(_skinSetData.id, _selectedIndex);
            foreach (var skinController in _skinControllerList)
            {
                ConfirmSkin(skinController, _selectedIndex);
            }
        }
        StartHideSequence();
    }

    /// <summary>
    /// Handles three cases. An already unlocked skin is only selected. On an item's first
    /// selection, when nothing is unlocked yet, the chosen skin is unlocked for free. Any other
    /// skin must be bought through the inventory. Example: an item with skin 0 unlocked is
    /// confirmed with locked skin 2; Process is charged skin 2's price, and on success skin 2 is
    /// unlocked and selected.
    /// </summary>
    void ConfirmSkin(MapItemSkinController controller, int selectedIndex)
    {
        bool isPurchaseCompleted = false;
        // Both flags are read before any unlock happens, so they describe the state at the moment
        // confirm started.
        bool isFirstTimeSelection = !_skinInfoManager.IsItemSkinned(controller.ItemData.id);
        bool isSkinUnlockedBeforeSelection = _skinInfoManager.IsSkinUnlocked(controller.ItemData.id, selectedIndex);

        if (!isSkinUnlockedBeforeSelection)
        {
            if (!isFirstTimeSelection)
            {
                var skinInfo = _skinInfoManager.GetSkinInfo(controller.ItemData.id, selectedIndex);

                isPurchaseCompleted = _inventoryManager.Process(skinInfo.price,
                    200303, controller.ItemData.id, new Dictionary<string, object>() { { "skinIndex", selectedIndex } });

                if (isPurchaseCompleted)
                {
                    _skinInfoManager.UnlockSkin(controller.ItemData.id, selectedIndex);
                    // Math.Abs makes the floating text read "-" plus the amount whether the price
                    // value is stored as positive or negative, so 50 and -50 both show "-50".
                    _uiTweenHelper.CreateUITextTween(UITweenHelper.Type.SkinPurchase,
                        Camera.main.WorldToScreenPoint(controller.gameObject.transform.position),
                        "-" + Math.Abs(skinInfo.price.Value), 125, 0.9f);

                    ActionLogSkinConfirm(controller.ItemData.id, selectedIndex);
                }
                else
                {
                    // A failed purchase reverts the preview and starts the hide; the return skips
                    // SetSkinSelected.
                    OnCancelButtonClick();
                    return;
                }
            }
            else
            {
                ActionLogSkinSelectionFirstTime(controller.ItemData.id, selectedIndex);

                _skinInfoManager.UnlockSkin(controller.ItemData.id, selectedIndex);
            }
        }

        if (isFirstTimeSelection || isPurchaseCompleted || isSkinUnlockedBeforeSelection)
        {
            _skinInfoManager.SetSkinSelected(controller.ItemData.id, selectedIndex);
        }
    }

    /// <summary>
    /// Only single-item mode logs the cancel and reverts the preview; in set mode the previewed
    /// skins are left on the items.
    /// </summary>
    void OnCancelButtonClick()
    {
        foreach (var skinItemController in skinItemControllerList)
        {
            skinItemController.SetSelectionMode(false);
        }

        if (!_isInMultipleSkinSetMode)
        {
            ActionLogSkinCancel(_skinController.ItemData.id);
            _skinController.SetSkin(_skinControllerSelectedIndex, false);
        }

        StartHideSequence();
    }

    /// <summary>
    /// Arrows are shown only while the player has not unlocked a first skin, and the flag lets
    /// CheckTutorialEnd hide them just once.
    /// </summary>
    void CheckTutorialBegin()
    {
        if (!_skinInfoManager.IsFirstSkinUnlocked())
        {
            foreach (var item in skinItemControllerList)
            {
                item.tutorialArrow.ShowArrow();
            }
            _isTutorialShown = true;
        }
    }

    void CheckTutorialEnd()
    {
        if (_isTutorialShown)
        {
            foreach (var item in skinItemControllerList)
            {
                item.tutorialArrow.HideArrow();
            }
            _isTutorialShown = false;
        }
    }

    /// <summary>
    /// The panel rises from 200 units below its rest over 0.5 s. After a 0.5 s delay, confirm
    /// slides in from 200 units to the right and cancel from 200 units to the left. DOKill(false)
    /// stops running tweens without completing them, so they don't overwrite the start positions.
    /// </summary>
    void StartShowSequence()
    {
        CheckTutorialBegin();
        
        var rectTransform = selectionBase.GetComponent<RectTransform>();
        rectTransform.DOKill(false);
        rectTransform.anchoredPosition = _selectionBasePos - new Vector2(0, 200);
        rectTransform.DOAnchorPosY(_selectionBasePos.y, .5f).SetEase(Ease.OutQuint);

        var sequenceLeft = DOTween.Sequence();
        var rectTransformConfirm = confirmButton.GetComponent<RectTransform>();
        rectTransformConfirm.DOKill(false);
        rectTransformConfirm.anchoredPosition = _confirmButtonPos + new Vector2(200, 0);
        sequenceLeft.AppendInterval(0.5f).Append(rectTransformConfirm.DOAnchorPosX(_confirmButtonPos.x, .5f).SetEase(Ease.OutQuint));
        
        var sequenceRight = DOTween.Sequence();
        var rectTransformCancel = cancelButton.GetComponent<RectTransform>();
        rectTransformCancel.DOKill(false);
        rectTransformCancel.anchoredPosition = _cancelButtonPos - new Vector2(200, 0);
        sequenceRight.AppendInterval(0.5f).Append(rectTransformCancel.DOAnchorPosX(_cancelButtonPos.x, .5f).SetEase(Ease.OutQuint));
    }
    
    /// <summary>
    /// Unsubscribes first, so item taps during the slide-out can't start a second hide. The
    /// elements slide out the way they came in. Destroying the object, restoring the HUD and
    /// signalling the exit all wait for the cancel button's tween to complete, 0.5 s later.
    /// </summary>
    void StartHideSequence()
    {
        CheckTutorialEnd();
        _itemInteractionManager.interactionSignal -= OnItemInteraction;
        for (int i = 0; i < skinItemControllerList.Count; i++)
        {
            skinItemControllerList[i].Clear();
        }
        
        var rectTransform = selectionBase.GetComponent<RectTransform>();
        rectTransform.DOKill(false);
        rectTransform.DOAnchorPosY(_selectionBasePos.y - 200, .5f).SetEase(Ease.OutQuint);
    
        var rectTransformConfirm = confirmButton.GetComponent<RectTransform>();
        rectTransformConfirm.DOKill(false);
        rectTransformConfirm.DOAnchorPosX(_confirmButtonPos.x + 200, .5f).SetEase(Ease.OutQuint);
    
        var rectTransformCancel = cancelButton.GetComponent<RectTransform>();
        rectTransformCancel.DOKill(false);
        rectTransformCancel.DOAnchorPosX(_cancelButtonPos.x - 200, .5f).SetEase(Ease.OutQuint).OnComplete(() => {
            Destroy(gameObject);
            _hudController.ShowAllExceptTop("SkinSelectionUIController");
            _skinSelectionSignal.ExitSelection();
        });
    }
    
    /// <summary>
    /// In set mode, cancel is hidden and each slot shows the set sprite for its index from the
    /// set's area. In single mode, each slot is cleared and refilled from the item's skin group.
    /// The item's current skin is highlighted, or slot 0 on a first selection, where cancel is
    /// hidden so that a skin must be chosen.
    /// </summary>
    void RefreshState()
    {
        if (_isInMultipleSkinSetMode)
        {
            cancelButton.gameObject.SetActive(false);

            var area = _areaDataManager.GetAreaById(_skinSetData.areaId);
            for (int i = 0; i < skinItemControllerList.Count; i++)
            {
                skinItemControllerList[i].Set(true);
                skinItemControllerList[i].SetSprite(_skinInfoManager.GetSkinSetSprite(area, _skinSetData, i));
            }
        }
        else
        {
            bool isFirstTimeSelection = !_skinInfoManager.IsItemSkinned(_skinController.ItemData.id);
            var area = _areaDataManager.GetAreaById(_skinController.ItemData.areaId);
            for (int i = 0; i < skinItemControllerList.Count; i++)
            {
                skinItemControllerList[i].Clear();
                skinItemControllerList[i].Set(_skinInfoManager.GetSkinGroup(_skinController.ItemData.id), i, isFirstTimeSelection);
                skinItemControllerList[i].SetSprite(_skinInfoManager.GetSkinSprite(area, _skinController.ItemData, i));
            }

            if (!isFirstTimeSelection)
            {
                // The active skin index captured in SetData is used directly as the slot index.
                skinItemControllerList[_skinControllerSelectedIndex].SetSelectionMode(true);
            }
            else
            {
                skinItemControllerList[0].SetSelectionMode(true);
            }
            
            if (isFirstTimeSelection)
            {
                cancelButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The item's active skin becomes both the restore point and the initial selection.
    /// </summary>
    public void SetData(MapItemSkinController skinController)
    {
        _isInMultipleSkinSetMode = false;
        _skinController = skinController;
        _skinControllerSelectedIndex = skinController.ActiveSkinIndex;
        _selectedIndex = _skinControllerSelectedIndex;
        
        if (_isInitialized)
        {
            RefreshState();
        }
    }

    /// <summary>
    /// Set mode always starts on slot 0 and highlights that slot straight away.
    /// </summary>
    public void SetData(List<MapItemSkinController> skinControllerList, SkinSetData skinSetData)
    {
        _isInMultipleSkinSetMode = true;
        _skinSetData = skinSetData;
        _skinControllerList = skinControllerList;
        _selectedIndex = 0;
        skinItemControllerList[_selectedIndex].SetSelectionMode(true);
        
        if (_isInitialized)
        {
            RefreshState();
        }
    }

    /// <summary>
    /// Switching to a different item while the picker is open first puts the previous item's
    /// original skin back instantly, then loads the new item. Passing the same controller again
    /// does nothing.
    /// </summary>
    public void UpdateSkinController(MapItemSkinController skinController)
    {
        if (_skinController != skinController)
        {
            SetSkin(_skinControllerSelectedIndex, true);
            SetData(skinController);
        }
    }

    /// <summary>
    /// The logging helpers send a numeric action code, the item or set id and, where given, the
    /// skin index to the log manager.
    /// </summary>
    void ActionLogSkinSetSelectionFirstTime(int skinSetId, int selectedIndex)
    {
        _logManager.logAction(200301, skinSetId,
            new Dictionary<string, object> {
                { "skinIndex", selectedIndex }
            });
    }

    void ActionLogSkinSelectionFirstTime(int itemId, int selectedIndex)
    {
        _logManager.logAction(200300, itemId,
            new Dictionary<string, object> {
                {"skinIndex", selectedIndex }
            });
    }

    void ActionLogSkinConfirm(int itemId, int selectedIndex)
    {
        _logManager.logAction(200303, itemId,
            new Dictionary<string, object> {
                {"skinIndex", selectedIndex }
            });
    }

    void ActionLogSkinCancel(int itemId)
    {
        _logManager.logAction(200304, itemId);
    }
}
