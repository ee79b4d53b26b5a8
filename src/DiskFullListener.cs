/*
 * Watches disk space through DiskUtils. On start and on each active scene change it tries to
 * allocate a buffer file, and it listens for block-count changes. A failed allocation shows a
 * disk-full popup, and on scene change it also turns off data backup and JSON writes. Any block
 * count other than 32 shows the popup, and half or less turns off the same writes at end of frame.
 * The popup appears at most once per listener instance, guarded by a shared flag.
 */
using System;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class DiskFullListener : MonoBehaviour
{
    [Inject] private PopupManager _popupManager;
    [Inject] private DataManager _dataManager;

    /// <summary>
    /// Set on the first popup and never cleared, so later errors of either type show nothing.
    /// </summary>
    private bool _isPopupFired;

    protected void Start()
    {
        if (!DiskUtils.AllocateBufferFile())
        {
            ShowErrorPopup(DiskFullPopupData.Type.AllocationError);
        }

        DiskUtils.OnNumberOfBlockChanged += DiskUtilsOnOnNumberOfBlockChanged;
        SceneManager.activeSceneChanged += SceneManagerOnActiveSceneChanged;
    }

    protected void OnDestroy()
    {
        // Unsubscribes from the static events so they stop calling this listener once it is
        // destroyed.
        DiskUtils.OnNumberOfBlockChanged -= DiskUtilsOnOnNumberOfBlockChanged;
        SceneManager.activeSceneChanged -= SceneManagerOnActiveSceneChanged;
    }

    private void DiskUtilsOnOnNumberOfBlockChanged(int numberOfBlock)
    {
        // A count of exactly 32 is ignored; any other count goes on to show the popup.
        if(numberOfBlock == 32)
            return;
        
        // Example: 16 blocks gives 0.5, which disables writes; 20 blocks gives 0.625, which only
        // shows the popup.
        float percentage = ((float)numberOfBlock) / 32;

        if (percentage <= 0.5f)
        {
            this.CallEndOfFrame(() =>
            {
                _dataManager.enableBackUp = false;
                JsonSupport.EnableWrite = false;
            });
        }

        ShowErrorPopup(DiskFullPopupData.Type.BufferUsed);
    }

    private void SceneManagerOnActiveSceneChanged(Scene arg0, Scene arg1)
    {
        if (!DiskUtils.AllocateBufferFile())
        {
            Debug.LogError("Buffer file cannot allocated on scene change");
            _dataManager.enableBackUp = false;
            JsonSupport.EnableWrite  = false;
            ShowErrorPopup(DiskFullPopupData.Type.AllocationError);
        }
    }

    private void ShowErrorPopup(DiskFullPopupData.Type errorType)
    {
        if (!_isPopupFired)
        {
            _isPopupFired = true;
            _popupManager.UpdatePopupCanvas(true);
            _popupManager.Show<DiskFullPopup>(new DiskFullPopupData(errorType));
        }
    }
}
