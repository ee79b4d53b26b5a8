/*
 * Supplies a level number equal to the count of Area entries in the "Unlock" flux data, reading it
 * once and caching it, and reports readiness from the injected data manager.
 */
using FluxCore.DataGenerator;
using Calnero.AssetBundles.ConditionalLoader;
using UnityEngine;
using Zenject;

public class BundleLevelProvider : ILevelProvider
{

    [Inject] private DataManager _dataManager;

    private int? _level;

    public int GetLevel()
    {
        if (!_level.HasValue)
        {
            FluxUnlockData data = _dataManager.GetFluxData<FluxUnlockData>("Unlock");
            _level = data.Area.Count;
        }

        return _level.Value;
    }

    public bool IsReady()
    {
        return _dataManager.IsReady();
    }
}
