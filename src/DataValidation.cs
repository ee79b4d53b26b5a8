/*
 * Registers validator and log-extra callbacks with the DataManager under the data keys Common,
 * Inventory and Quests when Zenject initialises it. A validator accepts a received Common record
 * only with a Level above zero, and an Inventory record only with a non-empty Score. Each extra
 * generator returns a dictionary with exactly two entries, a local and a server snapshot of chosen
 * fields, and leaves a snapshot empty when its record is null or of another type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;
using FluxCore;

public class DataValidation : IInitializable
{
    /// <summary>
    /// Filled by Zenject field injection, which happens before Initialize is called.
    /// </summary>
    [Inject]
    public DataManager DataManager;

    public void Initialize()
    {
        DataManager.AddValidationFunction("Common", CommonValidator);
        DataManager.AddValidationFunction("Inventory", InventoryValidator);
        DataManager.AddLogExtraFunction("Common", CommonExtraGenerator);
        DataManager.AddLogExtraFunction("Quests", QuestsExtraGenerator);
        DataManager.AddLogExtraFunction("Inventory", InventoryExtraGenerator);
    }

    /// <summary>
    /// Both records are cast with 'as', so a null or non-inventory argument gives an empty snapshot
    /// instead of throwing.
    /// </summary>
    private Dictionary<string, object> InventoryExtraGenerator(SerializableData local, SerializableData server)
    {
        var localData = local as FluxInventoryData;
        var serverData = server as FluxInventoryData;

        var localInventory = new Dictionary<string, object>();
        var serverInventory = new Dictionary<string, object>();

        if (localData != null)
        {
            localInventory.Add("Booster", localData.Booster);
            localInventory.Add("Score", localData.Score);
        }

        if (serverData != null)
        {
            serverInventory.Add("Booster", serverData.Booster);
            serverInventory.Add("Score", serverData.Score);
        }
        Dictionary<string, object> extra = new Dictionary<string, object>()
        {
            {"localInventory", localInventory}, {"serverInventory", serverInventory}
        };

        return extra;
    }

    private Dictionary<string, object> QuestsExtraGenerator(SerializableData local, SerializableData server)
    {
        var localData = local as FluxQuestsData;
        var serverData = server as FluxQuestsData;

        var localQuest = new Dictionary<string, object>();
        var serverQuest = new Dictionary<string, object>();

        if (localData != null)
        {
            // Select is lazy, so this stores an unevaluated sequence of quest keys that reads the
            // Quests collection only when the dictionary's consumer enumerates it.
            localQuest.Add("ActiveQuests", localData.Quests.Select(q => q.Key));
            // Only the number of completed quests is kept, not their keys.
            localQuest.Add("CompletedQuestCount", localData.CompletedQuests.Count);
        }

        if (serverData != null)
        {
            serverQuest.Add("ActiveQuests", serverData.Quests.Select(q => q.Key));
            serverQuest.Add("CompletedQuestCount", serverData.CompletedQuests.Count);
        }

        Dictionary<string, object> extra = new Dictionary<string, object>() {{"localQuest", localQuest}, {"serverQuest", serverQuest}};

        return extra;
    }

    /// <summary>
    /// Local and server snapshots carry the same five keys, so the two sides can be compared field
    /// by field.
    /// </summary>
    private Dictionary<string, object> CommonExtraGenerator(SerializableData local, SerializableData server)
    {
        var localData = local as FluxCommonData;
        var serverData = server as FluxCommonData;

        var localCommon = new Dictionary<string, object>();
        var serverCommon = new Dictionary<string, object>();

        if (localData != null)
        {
            localCommon.Add("TotalPayment", localData.TotalPayment);
            localCommon.Add("LastUpdateTime", localData.LastUpdateTime);
            localCommon.Add("Level", localData.Level);
            localCommon.Add("Name", localData.Name);
            localCommon.Add("LastDevice", localData.LastDevice);
        }

        if (serverData != null)
        {
            serverCommon.Add("TotalPayment", serverData.TotalPayment);
            serverCommon.Add("LastUpdateTime", serverData.LastUpdateTime);
            serverCommon.Add("Name", serverData.Name);
            serverCommon.Add("Level", serverData.Level);
            serverCommon.Add("LastDevice", serverData.LastDevice);
        }

        Dictionary<string, object> extra = new Dictionary<string, object>() {{"localCommon", localCommon}, {"serverCommon", serverCommon}};

        return extra;
    }

    /// <summary>
    /// Accepts only a Level of 1 or more; e.g. a record with Level 0 is rejected.
    /// </summary>
    private bool CommonValidator(SerializableData data)
    {
        var received = data as FluxCommonData;

        return received.Level > 0;
    }

    /// <summary>
    /// Rejects a null Score as well as an empty one, so a record passes only with at least one
    /// Score entry.
    /// </summary>
    private bool InventoryValidator(SerializableData data)
    {
        var received = data as FluxInventoryData;

        return received.Score != null && received.Score.Count > 0;
    }
}
