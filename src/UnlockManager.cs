/*
 * Tracks which integer sub-ids are unlocked for each UnlockType. It maps the public fields of
 * FluxUnlockData to enum members by their names. Initialization waits for the DataManager, loads
 * the lists through reflection, and then marks the manager ready. Unlock changes the in-memory
 * lists. SaveFluxData writes each list back into the field of the same name and syncs the "Unlock"
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.calnero.managers;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

public class UnlockManager : BaseManager<UnlockManager>
{
    [Inject] private DataManager _dataManager = null;
    
    /// <summary>
    /// The field list is filled by reflection on first use and reused afterwards. It is rebuilt
    /// only while it is null or empty.
    /// </summary>
    private List<FieldInfo> _fluxSavedTypes;

    private readonly Dictionary<UnlockType, List<int>> _unlockedDict = new Dictionary<UnlockType, List<int>>();
    
    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _dataManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        LoadFluxData();
        SetManagerReady();
        yield break;
    }

    private List<FieldInfo> GetFluxSavedTypes(FluxUnlockData fcData)
    {
        if (_fluxSavedTypes == null || _fluxSavedTypes.Count == 0)
        {
            var scheme = fcData.GetType();
            _fluxSavedTypes = scheme.GetFields().ToList();
        }

        return _fluxSavedTypes;
    }

    protected override void LoadFluxData()
    {
        var fluxData = _dataManager.GetFluxData<FluxUnlockData>("Unlock");
        if (fluxData != null)
        {
            var typeList = GetFluxSavedTypes(fluxData);
            foreach (var field in typeList)
            {
                // Field names that match no enum member resolve to None. Those fields are logged
                // and skipped.
                var unlockType = TorrerenStringExtensions.ToEnum<UnlockType>(field.Name, UnlockType.None);
                if (unlockType == UnlockType.None)
                {
                    LogManager.sendLogErrorEvent("UnlockType enum not found for type : " + unlockType);
                    continue;
                }

                // The dictionary is never cleared, so loading a second time logs every key that is
                // already present instead of replacing it.
                if (!_unlockedDict.ContainsKey(unlockType))
                {
                    // The list object is taken from the data record itself. Later additions
                    // through Unlock therefore change that same list.
                    _unlockedDict.Add(unlockType, (field.GetValue(fluxData) as List<int>));
                }
                else
                {
                    LogManager.sendLogErrorEvent("UnlockManager unlockDict already has key : " + unlockType);
                }
            }
        }
    }

    public bool IsUnlocked(UnlockType type, int subType)
    {
        if (_unlockedDict.ContainsKey(type))
        {
            // An unknown type counts as locked, and so does a sub-id that is missing from the
            // type's list.
            return _unlockedDict[type].Contains(subType);
        }

        return false;
    }

    public void Unlock(UnlockType type, int subType)
    {
        // Save is called only when a new type or sub-id was actually added. Repeating an unlock of
        // an existing id changes nothing.
        if (!_unlockedDict.ContainsKey(type))
        {
            _unlockedDict.Add(type, new List<int> {subType});
            Save();
        }

        else if (!_unlockedDict[type].Contains(subType))
        {
            _unlockedDict[type].Add(subType);
            Save();
        }
    }
    
    /// <summary>
    /// Subscribers are ignored; this manager notifies no one.
    /// </summary>
    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }

    protected override void SaveFluxData(bool isImmediate)
    {
        var fluxData = _dataManager.GetFluxData<FluxUnlockData>("Unlock");
        if (fluxData != null)
        {
            foreach (var unlockKey in _unlockedDict.Keys)
            {
                var typeName = unlockKey.ToString();
                // The lookup goes the other way from loading: from enum name to field. Keys with
                // no matching field are logged and left out.
                var typeInfo = GetFluxSavedTypes(fluxData).Find(f => f.Name == typeName);
                if (typeInfo == null)
                {
                    LogManager.sendLogErrorEvent("Flux Scheme not defined properly for type : " + typeName);
                    continue;
                }

                typeInfo.SetValue(fluxData, _unlockedDict[unlockKey]);
            }
            
            // All keys are written into the record before this single sync.
            _dataManager.SyncFluxData("Unlock", fluxData, false);
        }
    }
}
