/*
 * Moves between scenes through an additive loading scene. Load loads the loading scene, makes it
 * active and waits for the curtain to close. It then unloads the current scene, loads the target
 * additively and activates it. When SceneReadySignal fires, OpenCurtain plays the exit animation,
 * unloads the loading scene and clears _loading, which makes Load ignore calls while a load is in
 * flight. Instance is set in the constructor so LoadingAnimation can register itself on Awake.
 */
using System.Diagnostics;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Debug = UnityEngine.Debug;

public class LoadingManager
{
    const string _defaultLoadingScene = "LoadingScene";

    /// <summary>
    /// Reset on each Load, so a custom loading scene applies only to that call.
    /// </summary>
    string _loadingScene = LoadingManager._defaultLoadingScene;

    bool _loading;
    LoadingAnimation _loadingAnimation;

    public string PreviousScene = "Default";

    public static LoadingManager Instance;

    [Inject]
    public LoadingManager(SceneReadySignal sceneReadySignal)
    {
        sceneReadySignal.Listen(() => { OpenCurtain(); });
        Instance = this;
    }

    public void Load(string sceneToLoad, string loadingScene = null)
    {
        // Cleared only at the end of OpenCurtain's exit chain.
        if (_loading)
        {
            return;
        }

        _loading = true;

        if (!string.IsNullOrEmpty(loadingScene))
        {
            _loadingScene = loadingScene;
        }
        else
        {
            _loadingScene = _defaultLoadingScene;
        }

        string currentScene = SceneManager.GetActiveScene().name;
        PreviousScene = currentScene;

        // Each step waits for the previous promise, and PlayEnter resolves only when the curtain
        // reaches idle, so the old scene is unloaded behind a closed curtain.
        LoadScene(this._loadingScene)
            .Then(() => SetActiveSceneLoading())
            .Then(() => _loadingAnimation.PlayEnter(sceneToLoad))
            .Then(() => UnloadScene(currentScene))
            .Then(() => LoadScene(sceneToLoad))
            .Then(() => SetActiveScene(sceneToLoad));
    }

    public void LoadMainScene()
    {
        Load("MainScene");
    }

    public void LoadMatch3Scene()
    {
        Load("Match3Scene");
    }

    IPromise LoadScene(string name)
    {
        Promise promise = new Promise();
        // The promise resolves from the completed event of the async operation.
        SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive).completed +=
            (async) => { promise.Resolve(); };
        return promise;
    }

    IPromise UnloadScene(string name)
    {
        Promise promise = new Promise();
        SceneManager.UnloadSceneAsync(name).completed +=
            (async) => { promise.Resolve(); };
        return promise;
    }

    IPromise SetActiveScene(string name)
    {
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(name));
        return Promise.Resolved();
    }

    IPromise SetActiveSceneLoading()
    {
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(_loadingScene));
        return Promise.Resolved();
    }

    public void OpenCurtain()
    {
        string sceneToLoad = SceneManager.GetActiveScene().name;

        // Closed is true from the enter idle event until the exit finishes, so a ready signal
        // while the curtain is not closed only logs a warning.
        if (_loadingAnimation != null && _loadingAnimation.Closed)
        {
            _loadingAnimation.PlayExit(sceneToLoad)
                .Then(() => UnloadScene(_loadingScene))
                .Done(() => { _loading = false; });
        }
        else
        {
            Debug.LogWarning("Curtain not open.");
        }
    }

    public void SetLoadingAnimation(LoadingAnimation loadingAnimation)
    {
        _loadingAnimation = loadingAnimation;
    }

    public bool IsLoading()
    {
        return _loading;
    }

    /// <summary>
    /// Calls to Log are compiled out outside the editor.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void Log(string str)
    {
        Debug.Log("LoadingManager: " + str);
    }
}
