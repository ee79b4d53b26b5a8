/*
 * Sets up a match-3 scene on start in one of three ways. It loads editor level data, or loads
 * levelToLoad when the previous scene was Default, or starts the mock score's current level with
 * the selected boosters and logs a match-3 start. It then fires the scene-ready signal after two
 * frames.
 */
using System.Collections;
using FluxCore;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class Match3SceneLoader : MonoBehaviour
{
    [Inject]
    private SceneReadySignal _sceneReadySignal;

    [Inject]
    private LoadingManager _loadingManager;
    
    [Inject]
    private LogManager _logManager;
    
    [Inject]
    private LevelManager _levelManager;

    [Inject]
    private MockScoreManager _mockScoreManager;
    
    private void Start()
    {
        Application.targetFrameRate = 60; // 60 FPS for iPads and newer devices

        if (_levelManager.editorLevelData != null)
        {
            _levelManager.LoadFromEditor();
            // Tutorials start after the multiple-board animation completes, or at once for a
            // single board.
            if (BoardManager.Instance.IsMultipleBoard())
            {
                BoardManager.Instance.StartMultipleBoardAnimation(() =>
                {
                    Match3TutorialManager.Instance.StartTutorials();
                });
            }
            else
            {
                Match3TutorialManager.Instance.StartTutorials();
            }
        }
        else if (_loadingManager.PreviousScene == "Default")
        {
            _levelManager.LoadLevel(_levelManager.levelToLoad);
        }
        else
        {
            // levelToLoad is overwritten here, so any value set before this path is ignored.
            _levelManager.levelToLoad = _mockScoreManager.GetLevel();
            StateManager.Instance.StartLevel(_levelManager.levelToLoad, _levelManager.selectedBoostersToLoad);
            _logManager.logAction(LogDataInstance.LogAction.MATCH3_START, _mockScoreManager.GetLevel());
        }
        
        StartCoroutine(SceneReady());
    }

    protected IEnumerator SceneReady()
    {
        yield return null;
        yield return null;
        
        _sceneReadySignal.Fire();
    }
}
