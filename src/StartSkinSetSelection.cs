/*
 * Same flow as single-item skin selection, but for a skin set spanning several map items. Start
 * gathers each item's skin controller and opens the set selection UI; ExecuteInstant walks the
 * same items and instantly reapplies each stored skin. An unknown set id is tolerated in both
 * paths: Start logs it and still waits for a signal, and ExecuteInstant returns silently.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class StartSkinSetSelection : CutsceneCommand, IExecuteOnStartup
{
    [Inject]
    private SkinSelectionSignal skinSelectionSignal;

    [Inject]
    private SkinSelectionUIHelper skinSelectionUIHelper;

    [Inject]
    private com.calnero.puzzlecafe.AreaLoader _areaLoader;

    [Inject]
    private ItemDataManager _itemDataManager;

    [Inject]
    private AreaDataManager _areaDataManager;

    [Inject]
    private SkinInfoManager _skinInfoManager;

    /// <summary>
    /// Set id as text, from the SkinSetId parameter; Start and ExecuteInstant both parse it with
    /// int.Parse.
    /// </summary>
    public string skinSetId;

    public enum Params
    {
        SkinSetId
    }

    public override void Start()
    {
        base.Start();

        SkinSetData skinSetData = _skinInfoManager.GetSkinSetData(int.Parse(skinSetId));
        // With no set data, the UI is never opened, but the listener below is still added, so the
        // step completes only when some other selection signal arrives.
        if (skinSetData == null)
        {
            Debug.Log("StartSkinSetSelection cutscene command , SkinSetData not found for item : " + skinSetId);
        }
        else
        {
            List<MapItemSkinController> skinControllerList = new List<MapItemSkinController>();
            // Controllers are collected in the set's item order and handed to the UI together.
            foreach (var itemId in skinSetData.itemIdList)
            {
                var itemData = _itemDataManager.GetItemById(itemId);
                GameObject itemGameObject = _areaLoader.GetItem(itemData).gameObject;
                MapItemVisualController itemVisual = itemGameObject.GetComponentInChildren<MapItemVisualController>(true);
                MapItemSkinController itemSkinController = itemVisual.SkinController;
                skinControllerList.Add(itemSkinController);
            }

            skinSelectionUIHelper.StartSkinSetSelection(skinControllerList, skinSetData);
        }

        skinSelectionSignal.Listen(OnSkinSelectionSignal);
    }


    /// <summary>
    /// Completes on the first signal, whatever its flags say, then stops listening.
    /// </summary>
    private void OnSkinSelectionSignal(bool isInSelectionMode, bool isCutsceneRunning)
    {
        Complete();
        skinSelectionSignal.Unlisten(OnSkinSelectionSignal);
    }

    public override void ProcessCommandData()
    {
        if (commandData == null)
        {
            return;
        }

        skinSetId = commandData.GetParam(Params.SkinSetId.ToString());
    }

    public void ExecuteInstant()
    {
        SkinSetData skinSetData = _skinInfoManager.GetSkinSetData(int.Parse(skinSetId));
        if (skinSetData == null)
        {
            return;
        }

        // Each item is handled on its own. Example: in a set of items 10 and 11 where 11 has no
        // stored selection, a warning is logged for 11 and its skin 0 is unlocked and selected.
        // Item 10 then shows its stored index and item 11 shows index 0.
        foreach (var itemId in skinSetData.itemIdList)
        {
            var itemData = _itemDataManager.GetItemById(itemId);
            int currentSkinIndex = _skinInfoManager.GetSelectedSkin(itemData.id);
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

            // A SetSkin visual command whose only parameter is the index, run instantly on the
            // item found by its area's template name and its own template name.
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

            SetItemVisualState setItemVisualCommand = new SetItemVisualState().SetData(data);
            setItemVisualCommand.executeInstantly = true;
            
            var areaName = _areaDataManager.GetAreaById(itemData.areaId).templateName;
            var itemName = itemData.templateName;
            _areaLoader.GetMapArea(areaName).GetItem(itemName).VisualController.ExecuteVisualCommand(setItemVisualCommand, setItemVisualCommand.data.parameters);

            // Logs an error for each item the skin data no longer marks as skinned; the skin has
            // already been applied either way.
            ReportSkinSelectionMismatches(itemId);
        }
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
