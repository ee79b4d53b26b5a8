/*
 * Lets the player pick a skin for one map item. Start finds the item's skin controller through the
 * area loader, opens the selection UI, and completes on the next skin selection signal.
 * ExecuteInstant skips the UI and instantly reapplies the item's stored skin to its visual,
 * repairing a missing selection first. It then logs an error if the item no longer counts as
 * skinned.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class StartSkinSelection : CutsceneCommand, IExecuteOnStartup
{
    [Inject]
    private SkinSelectionUIHelper _skinSelectionUiHelper;

    [Inject]
    private SkinSelectionSignal _skinSelectionSignal;

    [Inject]
    private SkinInfoManager _skinInfoManager;

    [Inject]
    private com.calnero.puzzlecafe.AreaLoader _areaLoader;

    [Inject]
    private ItemDataManager _itemDataManager;

    [Inject]
    private AreaDataManager _areaDataManager;

    /// <summary>
    /// Item id as text, from the ItemId parameter; Start and ExecuteInstant both parse it with
    /// int.Parse, so a non-numeric value throws there.
    /// </summary>
    public string itemId;

    public enum Params
    {
        ItemId
    }

    public override void Start()
    {
        base.Start();

        var itemData = _itemDataManager.GetItemById(int.Parse(itemId));
        GameObject itemGameObject = _areaLoader.GetItem(itemData).gameObject;
        // Passing true finds the visual controller on inactive children too.
        MapItemVisualController itemVisual = itemGameObject.GetComponentInChildren<MapItemVisualController>(true);
        MapItemSkinController itemSkinController = itemVisual.SkinController;

        _skinSelectionUiHelper.StartSkinSelection(itemSkinController);

        _skinSelectionSignal.Listen(OnSkinSelectionSignal);
    }

    /// <summary>
    /// Any signal completes the step, whatever its two flags say.
    /// </summary>
    private void OnSkinSelectionSignal(bool isEnter, bool isCutsceneRunning)
    {
        Complete();
        _skinSelectionSignal.Unlisten(OnSkinSelectionSignal);
    }

    public override void ProcessCommandData()
    {
        if (commandData == null)
        {
            return;
        }

        itemId = commandData.GetParam(Params.ItemId.ToString());
    }

    public void ExecuteInstant()
    {
        int itemId = int.Parse(this.itemId);
        var itemData = _itemDataManager.GetItemById(itemId);
        int currentSkinIndex = _skinInfoManager.GetSelectedSkin(itemData.id);
        // A negative index means no selection is stored, so skin 0 is unlocked and selected.
        // Example: -1 becomes 0, and the command below gets index "0".
        if (currentSkinIndex < 0)
        {
            LogManager.sendLogWarningEvent(
                $@"Selected skin not found for item, fixing for itemId : {itemId}",
                FluxCore.LogPriority.MEDIUM,
                "AreaLoader", "ProcessSkinSelectionsForItemList");
            currentSkinIndex = 0;
            _skinInfoManager.UnlockSkin(itemId, currentSkinIndex);
            _skinInfoManager.SetSkinSelected(itemId, currentSkinIndex);
        }

        var data = new SetItemVisualState.Data()
        {
            commandType = VisualCommandTypes.SetSkin,
            areaId = itemData.areaId.ToString(),
            itemId = itemData.id.ToString(),
            parameters = new Dictionary<string, string>()
            {
                {"index", currentSkinIndex.ToString()}
            }
        };

        // The command is flagged to execute instantly and is run on the item found by its area's
        // template name and its own template name.
        SetItemVisualState setItemVisualCommand = new SetItemVisualState().SetData(data);
        setItemVisualCommand.executeInstantly = true;
        
        var areaName = _areaDataManager.GetAreaById(itemData.areaId).templateName;
        var itemName = itemData.templateName;
        _areaLoader.GetMapArea(areaName).GetItem(itemName).VisualController.ExecuteVisualCommand(setItemVisualCommand, setItemVisualCommand.data.parameters);
        
        ReportSkinSelectionMismatches(itemId);
    }

    private void ReportSkinSelectionMismatches(int skinnedItemId)
    {
        if (!_skinInfoManager.IsItemSkinned(skinnedItemId))
        {
            LogManager.sendLogErrorEvent(
                $@"SkinnedItem (in skin data) not exists in task info anymore , itemId : {skinnedItemId}",
                FluxCore.LogPriority.MEMORY,
                "AreaLoader", "ReportSkinSelectionMismatches");
        }
    }
}
