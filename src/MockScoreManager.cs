/*
 * Reconciles the player's level between a PlayerPrefs commit key and the synced "Common" flux
 * data. IncreaseAndCommitLevel records progress locally. Submit, which also runs once during
 * initialization, takes the larger of the stored and synced levels. Only when the local value is
 * ahead does it write that level into the flux data through Sync; either way, the key is then
 * deleted. GetLevel, IncreaseAndCommitLevel and Submit return 0 or do nothing until initialization
 * has fetched the flux data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

public sealed class MockScoreManager : BaseManager<MockScoreManager>
{
    // dependencies required for MockScoreManager
    [Inject] private DataManager _dataManager;

    // relevant regional data
    private FluxCommonData _fluxCommonData;
    private string playerPrefKey = "LEVEL_COMMIT";

    #region BaseManager

    protected override bool IsUseAssetLoader => false;

    /// <summary>
    /// Initialization waits for the data manager because InitializeManager reads flux data from it
    /// straight away.
    /// </summary>
    protected override bool CanInitialize()
    {
        return base.CanInitialize() &&
               _dataManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        // fetch initial data from syncronized flux data
        _fluxCommonData = _dataManager.GetFluxData<FluxCommonData>("Common");

        Submit();

        SetManagerReady();

        yield break;
    }
    #endregion

    #region PLAY FAST RELATED

    private void Sync()
    {
        // fetch initial data from syncronized flux data
        _fluxCommonData = _dataManager.GetFluxData<FluxCommonData>("Common");
        
        int commitedLevel = PlayerPrefs.GetInt(playerPrefKey);
        // PlayerPrefs.GetInt returns 0 for a missing key, so 0 means nothing was committed and the
        // synced level stays as it is.
        if (commitedLevel > 0)
        {
            _fluxCommonData.Level = PlayerPrefs.GetInt(playerPrefKey);    
        }
        _dataManager.SyncFluxData("Common", _fluxCommonData);

        // clear after sync
        PlayerPrefs.DeleteKey(playerPrefKey);
    }
    
    public int GetLevel()
    {
        return _fluxCommonData != null ? _fluxCommonData.Level : 0;
    }
    
    public void IncreaseAndCommitLevel()
    {
        if (_fluxCommonData == null)
        {
            return;
        }

        // With 5 committed and a synced level of 7, this stores 8; a second call before Submit
        // stores max(8, 7) + 1 = 9, so repeated calls accumulate.
        int lastCommittedLevel = PlayerPrefs.GetInt(playerPrefKey);
        int maxLevel= Math.Max(lastCommittedLevel, _fluxCommonData.Level);
        //Increase maxlevel before commit
        maxLevel++;

        PlayerPrefs.SetInt(playerPrefKey, maxLevel);
    }
    
    public void Submit()
    {
        if (_fluxCommonData == null)
        {
            return;
        }

        int commitedLevel = PlayerPrefs.GetInt(playerPrefKey);
        int newLevel = Math.Max(commitedLevel, _fluxCommonData.Level);
        // The max is stored before Sync because Sync rereads this key and copies that value into
        // the flux data.
        PlayerPrefs.SetInt(playerPrefKey, newLevel);

        if (_fluxCommonData.Level < newLevel) //Sync only if the current level outdated
        {
            Sync();
        }
        else //If not, just clear
        {
            PlayerPrefs.DeleteKey(playerPrefKey);
        }
    }
    
    public void ClearPlayerPrefData()
    {
        PlayerPrefs.DeleteKey(playerPrefKey);
    }
    
    public void SetLevelCheat(int levelToSet)
    {
        // The key is written first so that Sync, which reads it back, applies the same level it
        // sets in memory.
        PlayerPrefs.SetInt(playerPrefKey, levelToSet);
        _fluxCommonData.Level = levelToSet;
        
        Sync();
    }
    
    #endregion

    #region QFS Data Management Related

    /// <summary>
    /// Subscriber registration does nothing in this manager.
    /// </summary>
    public override void AddDelegate(ISubscriber subscriber)
    {
    }
    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }

    #endregion
}
