/*
 * Reacts to two flux sync conflicts by showing popups once the game can display them. A clash
 * between local and remote data opens a selection popup that receives the caller's callback. An
 * app user id clash first stops data sending and logs both ids. It then deletes the locally stored
 * id and shows a confirmation whose action quits the application. Both paths defer their popup
 * through WaitScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class OfflineConflictResolver : SingletonComponent<OfflineConflictResolver>
{
    [Inject] private PopupManager popupManager;
    [Inject] private FluxManager fluxManager;
    [Inject] private DataManager dataManager;

    void Start()
    {
        fluxManager.OnFluxAppuidConflict += OnAppuidConflict;
        // This hook belongs to the DataManager type, not the injected instance.
        DataManager.DataSelectionFunction += OnDataConflict;
    }

    private void OnDataConflict(Dictionary<string, SerializableData> lc, Dictionary<string, SerializableData> rc, Action<bool> callback)
    {
        StartCoroutine(WaitScene(() =>
        {
            popupManager.Show<LoadDataSelectionPopup>(new LoadDataSelectionPopupData("LoadDataSelectionPopup", lc, rc, callback, null, null, null));
        }));
    }

    private void OnAppuidConflict(string obj)
    {
        // Sending is switched off only when the data manager is already ready; otherwise the flag
        // is left unchanged.
        if (dataManager.IsReady()) dataManager.enableSendData = false;
        
        LogManager.sendLogErrorEvent("OnAppuidConflict. Online Id: " + obj + ", Local Id: " + (SingletonComponent<FluxManager>.Instance.HasLocalAPPUID() ? SingletonComponent<FluxManager>.Instance.GetLocalAPPUID() : "no id found"), LogPriority.Critical);
        
        StartCoroutine(WaitScene(() =>
        {
            PlayerPrefs.DeleteKey("FluxAppUserID"); //I'll keep the online id instead!
            popupManager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup", "ui.popup.confirmation.appuid.conflict.restart.title", "ui.popup.confirmation.appuid.conflict.restart.definition", null, () => Application.Quit(), "ui.popup.confirmation.appuid.conflict.button.ok", null, string.Empty, false, null));
        }));
    }

    IEnumerator WaitScene(Action callback)
    {
        // The condition is checked each frame until the active scene is PreLoader or MainScene, no
        // cutscene is running and Preloader permits conflict popups.
        yield return new WaitUntil(() => (SceneManager.GetActiveScene().name == "PreLoader" || SceneManager.GetActiveScene().name == "MainScene")
                                         && !CutsceneManager.Instance.IsAnyCutsceneRunning()
                                         && Preloader.CanShowConflictPopup);
        
        callback();
    }
}
