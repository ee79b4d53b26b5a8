/*
 * Shows one repair stage of an item at a time and keeps the interaction register holding only that
 * stage's visuals. PreProcess collects the stages in hierarchy order, which fixes their indices,
 * and sets up the register; Start then subscribes to press and hold events. ExecuteCommand reads
 * an index from SetRepairIndex commands and calls SetRepairState, or hides all stages for
 * CompleteRepair. _activeRepairIndex is shared by the register swap, the hold feedback and
 * GetLocators.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.sounds;
using RSG;
using UnityEngine;
using Zenject;

public class MapItemRepairController : MonoBehaviour, IItemVisualController
{
    [Inject] private ItemInteractionManager _itemInteractionManager;
    [Inject] private SoundManager _soundManager;

    [SerializeField] private MapItemVisualController _mainController;
    [SerializeField] private List<MapItemRepairComponent> _repairStateList;
    
    [SerializeField] private InteractionItemRegister _itemInteractionRegister;

    /// <summary>
    /// -1 means no stage is active.
    /// </summary>
    [SerializeField] private int _activeRepairIndex = -1;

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
        if (item == null)
            return;

        // check the main controller item template name to avoid animations for ads and events
        if (!ItemInteractionVisualHelper.IsInteractable(_mainController.ItemTemplateName))
            return;

        // Press feedback goes to every visual of the active stage, not only the held one.
        foreach (var itemVisual in _repairStateList[_activeRepairIndex].GetVisualList())
            ItemInteractionVisualHelper.OnPress(itemVisual);
    }
    
    public IPromise ExecuteCommand(SetItemVisualState command)
    {
        if (command.data.commandType == VisualCommandTypes.SetRepairIndex)
        {
            // A missing or empty index falls through to an already resolved promise; a non-numeric
            // one makes int.Parse throw.
            command.data.parameters.TryGetValue("index", out string indexString);

            if (!string.IsNullOrEmpty(indexString))
                return SetRepairState(int.Parse(indexString), command.executeInstantly);
        }
        else if (command.data.commandType == VisualCommandTypes.CompleteRepair)
            return CompleteRepairState(command.executeInstantly);

        return Promise.Resolved();
    }

    public IPromise SetRepairState(int repairIndex, bool instant)
    {
        // check the main controller item template name to avoid animations for ads and events
        if (!ItemInteractionVisualHelper.IsAnimatable(_mainController.ItemTemplateName))
            instant = true;

        var promiseList = new List<IPromise>();

        // Every stage gets a state: with three stages and index 1, stage 1 is shown and stages 0
        // and 2 are hidden; with index 5 all three are hidden.
        for (var i = 0; i < _repairStateList.Count; i++)
        {
            if (i == repairIndex)
                promiseList.Add(_repairStateList[i].SetVisualState(MapItemVisualStates.Visible, instant));
            else
                promiseList.Add(_repairStateList[i].SetVisualState(MapItemVisualStates.Invisible, instant));
        }

        if (repairIndex < 0 || repairIndex >= _repairStateList.Count)
            repairIndex = -1;

        // The register is only swapped when the active stage changes, so setting the same index
        // again leaves it as is.
        if (_activeRepairIndex != repairIndex)
        {
            if (_activeRepairIndex >= 0)
                _itemInteractionRegister.RemoveItems(_repairStateList[_activeRepairIndex].GetVisualList());
            
            // An index outside the list was turned into -1 above, so no stage is registered.
            if (repairIndex >= 0)
                _itemInteractionRegister.AddItems(_repairStateList[repairIndex].GetVisualList());
        }
        
        _activeRepairIndex = repairIndex;
        
        return Promise.All(promiseList);
    }

    public IPromise CompleteRepairState(bool instant)
    {
        // Hides every stage but leaves _activeRepairIndex and the register unchanged.
        return SetVisualState(MapItemVisualStates.Invisible, instant);
    }

    public IPromise SetVisualState(MapItemVisualStates visualState, bool instant)
    {
        // Non-animatable templates always switch instantly.
        if (!ItemInteractionVisualHelper.IsAnimatable(_mainController.ItemTemplateName))
            instant = true;
        
        // A null stage list resolves at once.
        if (_repairStateList != null)
        {
            var promiseList = new List<IPromise>();
            for (var i = 0; i < _repairStateList.Count; i++)
                promiseList.Add(_repairStateList[i].SetVisualState(visualState, instant));

            return Promise.All(promiseList);
        }
        return Promise.Resolved();
    }

    public List<MapLocatorGroupComponent> GetLocators()
    {
        var locatorList = new List<MapLocatorGroupComponent>();
        
        // Without an active stage the list is empty.
        if (_activeRepairIndex > -1)
        {
            foreach (var item in _repairStateList[_activeRepairIndex].GetVisualList())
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
        // Includes inactive children; the order found here defines each stage's index.
        _repairStateList = gameObject.GetComponentsInChildren<MapItemRepairComponent>(true).ToList();
        
        foreach (var state in _repairStateList)
            state.PreProcess();

        // Expects at least one stage; if the first is active in the hierarchy it becomes the
        // active stage, otherwise the serialized index is kept.
        if (_repairStateList[0].gameObject.activeInHierarchy)
            _activeRepairIndex = 0;
        
        _itemInteractionRegister = GetComponent<InteractionItemRegister>();
        if (_itemInteractionRegister == null)
            _itemInteractionRegister = gameObject.AddComponent<InteractionItemRegister>();

        _itemInteractionRegister.mainController = _mainController;
        // Cleared first so only the active stage's visuals end up registered.
        _itemInteractionRegister.RemoveAllItems();
        
        if (_activeRepairIndex >= 0)
            _itemInteractionRegister.AddItems(_repairStateList[_activeRepairIndex].GetVisualList());
    }
}
