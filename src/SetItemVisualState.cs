/*
 * Cutscene command that applies a visual command to a map item. ProcessCommandData turns the
 * command data into a Data record holding ids, a visual state, a command type and the raw
 * parameters; SetData can supply that record directly. Execute resolves the area and item by id,
 * finds the loaded map area and item by template name, and hands itself plus the parameters to the
 * item's VisualController. The static helpers group command types into repair, skin and base
 * categories.
 */
using System;
using com.calnero.exceptions;
using com.calnero.puzzlecafe;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

using RSG;

public class SetItemVisualState : CutsceneCommand,IExecuteOnStartup
{
    public enum Params
    {
        ItemId,
        AreaId,
        MapItemVisualState,
        VisualCommandType
    }

    public class Data
    {
        public string itemId;
        public string areaId;
        public MapItemVisualStates visualState;
        public VisualCommandTypes commandType;
        public Dictionary<string, string> parameters;

    }

    [Inject] private AreaDataManager areaDataManager;
    [Inject] private ItemDataManager itemDataManager;
    [Inject] private AreaLoader areaLoader;

    public Data data;
    /// <summary>
    /// Set only by ExecuteInstant and never reset, so a visual controller reading it through the
    /// passed command sees true from then on.
    /// </summary>
    public bool executeInstantly = false;


    /// <summary>
    /// Returns this, so a command can be created, filled and run in one chain.
    /// </summary>
    public SetItemVisualState SetData(Data data)
    {
        this.data = data;
        return this;
    }


    /// <summary>
    /// Complete runs right after Execute returns. Start does not wait on the returned promise.
    /// </summary>
    public override void Start()
    {
        base.Start();
        Execute();
        Complete();
    }

    public IPromise Execute()
    {
        // int.Parse throws on a non-numeric id before any promise exists, so bad ids surface as
        // exceptions rather than rejections.
        var areaData = areaDataManager.GetAreaById(int.Parse(data.areaId));
        var itemData = itemDataManager.GetItemById(int.Parse(data.itemId));

        var area = areaLoader.GetMapArea(areaData.templateName);
        if (area == null)
        {
            return Promise.Rejected(new Exception("Cannot found area " + areaData.templateName));
        }

        var item = area.GetItem(itemData.templateName);
        if (item == null)
        {
            return Promise.Rejected(new Exception("Cannot found item " + itemData.templateName));
        }

        // Uses Unity's object truth test, so a destroyed VisualController counts as absent and the
        // command resolves without doing anything.
        if (item.VisualController)
        {
            return item.VisualController.ExecuteVisualCommand(this, data.parameters);
        }

        return Promise.Resolved();
    }

    public void ExecuteInstant()
    {
        executeInstantly = true;
        Execute();
    }

    /// <summary>
    /// True for the two repair commands: CompleteRepair and SetRepairIndex.
    /// </summary>
    public static bool IsRepairCommand(VisualCommandTypes command)
    {
        return command == VisualCommandTypes.CompleteRepair ||
               command == VisualCommandTypes.SetRepairIndex;
    }

    public static bool IsSkinCommand(VisualCommandTypes command)
    {
        return command == VisualCommandTypes.SetSkin;
    }

    public static bool IsBaseCommand(VisualCommandTypes command)
    {
        return command == VisualCommandTypes.SetBaseEnable || command == VisualCommandTypes.SetBaseDisable;
    }

    public override void ProcessCommandData()
    {
        if (commandData == null)
        {
            return;
        }

        Data d = new Data();
        d.itemId = commandData.GetParam(Params.ItemId.ToString());
        d.areaId = commandData.GetParam(Params.AreaId.ToString());
        d.visualState =
            (MapItemVisualStates) System.Enum.Parse(typeof(MapItemVisualStates),
                commandData.GetParam(Params.MapItemVisualState.ToString()));
        d.commandType =
            (VisualCommandTypes) System.Enum.Parse(typeof(VisualCommandTypes),
                commandData.GetParam(Params.VisualCommandType.ToString()));
        // Shares the command data's parameters dictionary rather than a copy, so later changes to
        // commandData.parameters are seen here.
        d.parameters = commandData.parameters;

        data = d;
    }
}
