/*
 * Shows one skin of an item at a time and ties it to the skin selection flow. Press and hold
 * events from the interaction register give feedback. A completed hold, shown by an arrow near the
 * touch, logs an action and opens skin selection for this controller, and presses during selection
 * update that selection. ExecuteCommand handles SetSkin commands by switching skins through
 * SetSkin and, when animated, then running the new skin's appear or disappear; _activeSkinIndex is
 * shared by the register swap, press feedback, locators and the selection UI.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.sounds;
using FluxCore;
using RSG;
using UnityEngine;
using Zenject;

public class MapItemSkinController : MonoBehaviour, IItemVisualController
{
    [Inject] private SoundManager _soundManager;
    [Inject] private LogManager _logManager;
    [Inject] private ItemInteractionManager _itemInteractionManager;
    [Inject] private SkinSelectionUIHelper _skinSelectionUIHelper;
    [Inject] private SkinSelectionSignal _skinSelectionSignal;
    /// <summary>
    /// Canvas with id MainUI that the hold arrow is created under.
    /// </summary>
    [Inject(Id = "MainUI")] private Canvas _canvas;

    [SerializeField] private MapItemVisualController _mainController;
    [SerializeField] private List<MapItemSkinComponent> _skinList;
    [SerializeField] private InteractionItemRegister _itemInteractionRegister;

    /// <summary>
    /// Arrow for the hold in progress; null when none is shown.
    /// </summary>
    private ItemHoldArrowController _holdArrowController;
    /// <summary>
    /// Static, so the prefab is loaded from Resources once and shared by all skin controllers.
    /// </summary>
    private static ItemHoldArrowController HoldArrowPrefab;

    /// <summary>
    /// Radius used when the touch reports none.
    /// </summary>
    private const float FallbackTouchSize = 30f;

    [SerializeField] private int _activeSkinIndex = -1;

    protected void Start()
    {
        SubscribeInteraction();
    }

    private void SubscribeInteraction()
    {
        _itemInteractionRegister.OnPressed += OnPressed;
        _itemInteractionRegister.OnHoldStart += OnHoldStart;
        _itemInteractionRegister.OnHoldEnd += OnHoldEnd;
        _itemInteractionRegister.OnHoldAborted += OnHoldAborted;
        _itemInteractionManager.Register(_itemInteractionRegister);
    }

    private void OnPressed(ItemVisualBase item)
    {
        // During skin selection a press only refreshes the selection for this item, with visual
        // feedback if the item is interactable and no sound.
        if (_skinSelectionSignal.IsInSelection())
        {
            if (ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
                OnPressAllSkinVisuals();

            _skinSelectionUIHelper.UpdateSkinSelection(this);
        }
        else
        {
            // check the main controller item template name to avoid animations for ads and events
            if (!ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
                return;

            ItemInteractionVisualHelper.OnPress(item);
            _soundManager.PlaySound("9");
        }
    }

    private void OnHoldEnd(ItemVisualBase item)
    {
        // The arrow is ended on every hold end before any guard, so an interrupted hold does not
        // leave it on screen.
        if (_holdArrowController != null)
            _holdArrowController.EndAnimation();

        if (item == null)
            return;

        // check the main controller item template name to avoid animations for ads and events
        if (!ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
            return;
    }

    private void OnHoldAborted(ItemVisualBase item)
    {
        if (_holdArrowController != null)
            _holdArrowController.EndAnimation();
    }

    private void OnHoldStart(ItemVisualBase item)
    {
        // No arrow or new selection starts while a selection is already open.
        if (_skinSelectionSignal.IsInSelection())
            return;

        if (HoldArrowPrefab == null)
            HoldArrowPrefab = Resources.Load<ItemHoldArrowController>("Prefabs/MapUI/ItemHoldArrow");

        _holdArrowController = Instantiate(HoldArrowPrefab, _canvas.transform);
        var touch = InputHelper.GetTouch();
        float yPos;

        var touchRadius = touch.radius > 0f ? touch.radius : FallbackTouchSize;

        // Places the arrow above the touch unless it would pass the top of the screen, and below
        // it otherwise. Example: touch y 1900, radius 0 so 30 is used, arrow height 100, screen
        // height 1920: 1900+30+100 = 2030 exceeds 1920, so y = 1900-30-50 = 1820; at touch y 500
        // it is 500+30+50 = 580.
        if (touch.position.y + touchRadius + (_holdArrowController.transform as RectTransform).rect.height > Screen.height)
            yPos = touch.position.y - touchRadius - (_holdArrowController.transform as RectTransform).rect.height / 2f;
        else
            yPos = touch.position.y + touchRadius + (_holdArrowController.transform as RectTransform).rect.height / 2f;

        _holdArrowController.transform.position = new Vector3(touch.position.x, yPos, 0f);

        // Runs only when the arrow animation's promise resolves.
        _holdArrowController.StartAnimation().Then(delegate
        {
            if (ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
                OnPressAllSkinVisuals();

            _holdArrowController.EndAnimation();
            // Cleared so a later hold end or abort does not end this arrow again.
            _holdArrowController = null;

            _logManager.logAction(200302, ItemData.id, null, null, 0, string.Empty, LogPriority.Standard);
            
            _skinSelectionUIHelper.StartSkinSelection(this);
        });
    }

    private void OnPressAllSkinVisuals()
    {
        // Requires an active skin; gives press feedback to all of its visuals.
        foreach (var itemVisual in _skinList[_activeSkinIndex].GetVisualList())
            ItemInteractionVisualHelper.OnPress(itemVisual);
    }

    public IPromise ExecuteCommand(SetItemVisualState command)
    {
        if (command.data.commandType == VisualCommandTypes.SetSkin)
        {
            // Only SetSkin commands with a non-empty index act; a non-numeric index makes
            // int.Parse throw.
            command.data.parameters.TryGetValue("index", out string indexString);

            if (!string.IsNullOrEmpty(indexString))
            {
                // Animation needs a defined visualState, an animatable template and no instant
                // request.
                if (command.data.visualState != MapItemVisualStates.Undefined && ItemInteractionVisualHelper.IsAnimatable(_mainController.ItemTemplateName) && !command.executeInstantly)
                {
                    // The skin is set instantly, then the new active skin plays its appear or
                    // disappear; the caller gets the promise of that whole sequence.
                    return SetSkin(int.Parse(indexString), true).Then(() => AppearDisappear(command));
                }
                else 
                    return SetSkin(int.Parse(indexString), command.executeInstantly);
            }
        }

        return Promise.Resolved();
    }

    private IPromise AppearDisappear(SetItemVisualState command)
    {
        // Acts on whichever skin SetSkin has just made active.
        return _skinList[_activeSkinIndex].AppearDisappear(command);
    }

    public IPromise SetSkin(int skinIndex, bool instant)
    {
        // check the main controller item template name to avoid animations for ads and events
        if (!ItemInteractionVisualHelper.IsAnimatable(_mainController.ItemTemplateName))
            instant = true;

        var promiseList = new List<IPromise>();

        // Hidden skins are always set instantly and only the chosen one honours instant: with
        // three skins and index 2, skins 0 and 1 hide at once while skin 2 may animate in.
        for (var i = 0; i < _skinList.Count; i++)
        {
            if (i == skinIndex)
                promiseList.Add(_skinList[i].SetVisualState(MapItemVisualStates.Visible, instant));
            else
                promiseList.Add(_skinList[i].SetVisualState(MapItemVisualStates.Invisible, true)); // always set instantly because of updated parents
        }

        if (_activeSkinIndex != skinIndex)
        {
            if (_activeSkinIndex >= 0)
                _itemInteractionRegister.RemoveItems(_skinList[_activeSkinIndex].GetVisualList());
            
            // There is no range check here, so skinIndex must be a valid index into the list.
            _itemInteractionRegister.AddItems(_skinList[skinIndex].GetVisualList());
        }

        // Recorded after the swap so the old index can still be unregistered.
        _activeSkinIndex = skinIndex;

        return Promise.All(promiseList);
    }

    public ItemData ItemData => _mainController.GetItemData();

    public int ActiveSkinIndex => _activeSkinIndex;

    public List<MapLocatorGroupComponent> GetLocators()
    {
        var locatorList = new List<MapLocatorGroupComponent>();
        
        if (_activeSkinIndex > -1)
        {
            foreach (var item in _skinList[_activeSkinIndex].GetVisualList())
            {
                if (item.LocatorGroup != null && item.LocatorGroup.IsActive())
                    locatorList.Add(item.LocatorGroup);
            }
        }

        return locatorList;
    }

    public void PreProcess(MapItemVisualController mainController)
    {
        _mainController = mainController;
        // Includes inactive children; the order found here defines each skin's index.
        _skinList = gameObject.GetComponentsInChildren<MapItemSkinComponent>(true).ToList();

        foreach (var skin in _skinList)
            skin.PreProcess();

        _itemInteractionRegister = GetComponent<InteractionItemRegister>();
        if (_itemInteractionRegister == null)
            _itemInteractionRegister = gameObject.AddComponent<InteractionItemRegister>();

        _itemInteractionRegister.mainController = _mainController;
        _itemInteractionRegister.RemoveAllItems();
        
        // The active skin comes from the serialized index, not from the hierarchy; -1 leaves the
        // register empty.
        if (_activeSkinIndex >= 0)
            _itemInteractionRegister.AddItems(_skinList[_activeSkinIndex].GetVisualList());
    }
}
