/*
 * Drives an item's base visuals: it shows or hides every ItemVisualBase under it, either animated
 * one by one or by direct state change, and keeps the interaction register's item set matched to
 * visibility. PreProcess, run ahead of time, collects the visuals and sets up the register; Start
 * then subscribes to its press and hold events and registers it with the interaction manager, so
 * PreProcess must have run first. ExecuteCommand is the entry point for visual commands and picks
 * between the animated AppearDisappear path and SetVisualState.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.localization;
using com.calnero.sounds;
using FluxCore;
using UnityEngine;
using Zenject;

public class MapItemBaseVisualController : MonoBehaviour, IItemVisualController
{
    [Inject] private ItemInteractionManager _itemInteractionManager;
    [Inject] private SoundManager _soundManager;
    [Inject] private LocalizationManager _localizationManager;
    [Inject] private UITweenHelper _uiTweenHelper;

    [SerializeField] private MapItemVisualController _mainController;
    [SerializeField] private InteractionItemRegister _itemInteractionRegister;
    /// <summary>
    /// Tracks the last requested state; AppearDisappear compares against it to skip repeated
    /// requests.
    /// </summary>
    [SerializeField] private MapItemVisualStates _visualState = MapItemVisualStates.Invisible;
    [SerializeField] private List<ItemVisualBase> _itemVisualList = new();

    public MapItemVisualStates VisualState
    {
        get => _visualState;
        set => _visualState = value;
    }

    protected void Start()
    {
        SubscribeInteraction();
    }

    private void SubscribeInteraction()
    {
        _itemInteractionRegister.OnPressed += OnPressed;
        _itemInteractionRegister.OnHoldEnd += OnHoldEnd;
        _itemInteractionManager.Register(_itemInteractionRegister);
    }

    private void OnPressed(ItemVisualBase item)
    {
        // check the main controller item template name to avoid animations for ads and events
        if (!ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
            return;

        ItemInteractionVisualHelper.OnPress(item);
        _soundManager.PlaySound("9");
    }

    private void OnHoldEnd(ItemVisualBase item)
    {
        // A hold that ends without a visual does nothing.
        if (item == null)
            return;

        // check the main controller item template name to avoid animations for ads and events
        if (!ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
            return;

        _uiTweenHelper.CreateUITextTween(UITweenHelper.Type.NotSkinnableItem, Camera.main.WorldToScreenPoint(item.gameObject.transform.position), _localizationManager.GetLocalizedString("ui.tween.itemNotSkinnable"), 125, 0.9f);

        // After the not-skinnable message, every visual of the item gets press feedback, not only
        // the held one.
        foreach (var itemVisual in _itemVisualList)
            ItemInteractionVisualHelper.OnPress(itemVisual);
    }

    // According to the commmand type set the visual state of item and set the interaction of item's visuals, 
    public RSG.IPromise ExecuteCommand(SetItemVisualState command)
    {
        // Activation happens before either branch, so visuals on an inactive object can animate or
        // change state.
        if (command.data.visualState == MapItemVisualStates.Visible)
            gameObject.SetActive(true); // if makes item visible should first set the object active
        
        // Animation needs all three conditions: a defined target state, an animatable template and
        // no instant request; otherwise the direct path below is taken.
        if (command.data.visualState != MapItemVisualStates.Undefined && ItemInteractionVisualHelper.IsAnimatable(_mainController.ItemTemplateName) && !command.executeInstantly)
            return AppearDisappear(command);
        
        // The direct path takes its state from the command type, not from visualState:
        // SetBaseEnable gives Visible and any other type gives Invisible, even when visualState
        // says Visible.
        return SetVisualState(command.data.commandType == VisualCommandTypes.SetBaseEnable ? MapItemVisualStates.Visible : MapItemVisualStates.Invisible, command.executeInstantly);
    }

    private RSG.IPromise AppearDisappear(SetItemVisualState command)
    {
        // A request for the state already held resolves at once and starts no animation.
        if (VisualState == command.data.visualState)
        {
            LogManager.sendLogWarningEvent("item " + _mainController.ItemTemplateName + " already in " + VisualState,
                LogPriority.Standard);
            return RSG.Promise.Resolved();
        }
        
        // The new state is stored before the animations start, so GetLocators and a repeated
        // command see the target state while the visuals are still moving.
        VisualState = command.data.visualState;
        
        if (_itemVisualList != null)
        {
            SetInteraction(_visualState);

            var promiseList = new List<RSG.IPromise>();

            for (var i = 0; i < _itemVisualList.Count; i++)
            {
                if (command.data.visualState == MapItemVisualStates.Visible)
                {
                    // Each visual receives its position in the list.
                    promiseList.Add(_itemVisualList[i].Appear(i));
                    continue;   
                }
                if (command.data.visualState == MapItemVisualStates.Invisible)
                {
                    promiseList.Add(_itemVisualList[i].Disappear(i));
                    continue;
                }
            }
            // The returned promise resolves once every visual's appear or disappear promise has
            // resolved.
            return RSG.Promise.All(promiseList);
        }
        return RSG.Promise.Resolved();
    }
    
    public RSG.IPromise SetVisualState(MapItemVisualStates visualState, bool instant)
    {
        // check the main controller item template name to avoid animations for ads and events
        if (!ItemInteractionVisualHelper.IsAnimatable(_mainController.ItemTemplateName))
            instant = true;
        
        VisualState = visualState;
        
        if (_itemVisualList != null)
        {
            // For a state other than Visible or Invisible, SetInteraction leaves the register
            // unchanged, although the state is still stored.
            SetInteraction(visualState);
            var promiseList = new List<RSG.IPromise>();
            
            for (var i = 0; i < _itemVisualList.Count; i++)
                promiseList.Add(_itemVisualList[i].SetVisualState(visualState, instant));

            return RSG.Promise.All(promiseList);
        }
        return RSG.Promise.Resolved();
    }

    private void SetInteraction(MapItemVisualStates visualState)
    {
        if (_itemInteractionRegister == null)
            return;
        
        if (visualState == MapItemVisualStates.Visible)
            _itemInteractionRegister.AddItems(_itemVisualList);
        else if (visualState == MapItemVisualStates.Invisible)
            _itemInteractionRegister.RemoveItems(_itemVisualList);
    }

    public List<MapLocatorGroupComponent> GetLocators()
    {
        var locatorList = new List<MapLocatorGroupComponent>();
        
        // Only a visible item reports locators, and only groups that report themselves active.
        if (_visualState == MapItemVisualStates.Visible)
        {
            foreach (var item in _itemVisualList)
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
        // Includes inactive children, so visuals hidden at edit time are still managed.
        _itemVisualList = gameObject.GetComponentsInChildren<ItemVisualBase>(true).ToList();

        // An inactive object keeps its serialized state, which is Invisible by default.
        if (gameObject.activeSelf)
            VisualState = MapItemVisualStates.Visible;
        
        _itemInteractionRegister = GetComponent<InteractionItemRegister>();
        if (_itemInteractionRegister == null)
            _itemInteractionRegister = gameObject.AddComponent<InteractionItemRegister>();

        _itemInteractionRegister.mainController = _mainController;
        // Clearing before adding keeps repeated PreProcess runs from leaving old entries in the
        // register.
        _itemInteractionRegister.RemoveAllItems();
        
        if (VisualState == MapItemVisualStates.Visible)
            _itemInteractionRegister.AddItems(_itemVisualList);
    }
}
