/*
 * Prepares a level-test map scene. It hides the main canvas, creates a mock score, sets level 1 to
 * load, and grants limitless lives for 2592000 seconds (30 days). It also zeroes the coin balance,
 * logs the in-game state once per run and fires the scene-ready signal. At 15 or more tries it
 * resets the try count and raises and submits the mock level. The canvas becomes visible only once
 * no other scene is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.sounds;
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class LevelTestMapSceneLoader : MonoBehaviour
{   
    [Inject] private Match3ResultTracker _match3ResultTracker;
    
    /// <summary>
    /// Static, so the in-game state is logged once per app run, not on every load of this scene.
    /// </summary>
    private static bool _isStateLogged;

    [Inject]
    private LifeManager _lifeManager;

    [Inject]
    private InventoryManager _inventoryManager;
    
    [Inject]
    private SceneReadySignal _sceneReadySignal;

    [Inject]
    private LogManager _logManager;
    
    [Inject]
    private MockScoreManager _mockScoreManager;
    
    [Inject]
    private Match3.LevelManager _levelManager;
    
    [Inject]
    private SoundManager _soundManager;

    public CanvasGroup mainCavasGroup;
    
    private IEnumerator Start()
    {
        Application.targetFrameRate = 30;
        mainCavasGroup.alpha = 0;

        _mockScoreManager.Submit();    // Creates a new score data on startup
        _levelManager.levelToLoad = 1;
        // Give infinite live
        _lifeManager.StartOrExtendLimitlessMode(2592000);
        
        var currentCoin = _inventoryManager.GetValue(ExchangeType.Score, (int)ScoreType.Coin);
        // Processing the negative of the current balance brings coins to zero, e.g. 350 + (-350) =
        // 0.
        _inventoryManager.Process(new ExchangeData(ExchangeType.Score, (int)ScoreType.Coin, -currentCoin), 0);

        if (!_isStateLogged)
        {
            _logManager.logState(LogDataInstance.LogState.IN_GAME);
            _isStateLogged = true;
        }
        
        _sceneReadySignal.Fire();

        if (_match3ResultTracker.GetTryCount() >= 15)
        {
            _match3ResultTracker.ResetTryCount();
            SingletonComponent<MockScoreManager>.Instance.IncreaseAndCommitLevel();
            SingletonComponent<MockScoreManager>.Instance.Submit();
        }
        
        // Keeps the canvas hidden while any additional scene is still loaded.
        yield return new WaitWhile(() => SceneManager.sceneCount > 1);
        mainCavasGroup.alpha = 1;
    }

    private void OnDestroy()
    {
    }
}
