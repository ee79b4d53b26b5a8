/*
 * Hosts the tabbed task screen and the scene changes around it. Start hides and locks the HUD and
 * characters under the "TasksPopup" key, wires every tab toggle to ShowTab, and opens the tab
 * whose GameObject name matches TasksPopupData.StartFrom. OnClose undoes these changes and runs
 * the data callback. While an item's spend animation runs, SetInteraction(false) blocks the close
 * button, outside clicks, Escape and tab switching.
 */
using System;
using System.Collections.Generic;
using FluxCore.AbTest;
using FluxCore.Adaptors;
using com.calnero.core.objective;
using DG.Tweening;
using FluxCore;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;


public class TasksPopup : BasePopup
{
    [Inject] private CharacterManager _characterManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private LogManager _logManager;

    [SerializeField] public Button CloseButton;
    [SerializeField] private Button CheatButton;
    [SerializeField] private ToggleGroup TabButtonGroup;
    [SerializeField] private List<BaseTab> Tabs;
    

    /// <summary>
    /// Set once the base show animation has finished.
    /// </summary>
    public bool EnterAnimationFinished;

    private BaseTab _currentTab;
    private TasksPopupData _popupData;

    /// <summary>
    /// Stays false during Start so the toggle change that opens the first tab does not call
    /// OnOpenedByTabClick.
    /// </summary>
    private bool _started;

    protected void Start()
    {
        _logManager.logAction(200210);
        // Data must be a TasksPopupData; otherwise _popupData is null and reading StartFrom in the
        // loop below throws.
        _popupData = Data as TasksPopupData;
        CloseButton.onClick.AddListener(Close);
        
        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.HideAllExceptTop("TasksPopup");
            _sceneResourceHolder.Hud.SetChildIndexTopOfPopups("TasksPopup");
            _sceneResourceHolder.Hud.HideSettingsButton("TasksPopup");
            _sceneResourceHolder.Hud.DisableInteractions("TasksPopup");
        }
        _characterManager.HideCharacters("TasksPopup");

        // Clearing every toggle first ensures that setting the matching tab's isOn below raises
        // the change that shows it.
        TabButtonGroup.SetAllTogglesOff();
        
        foreach (var tab in Tabs)
        {
            tab.gameObject.SetActive(false);
            tab.Toggle.onValueChanged.AddListener((toggleValue) =>
            {
                ShowTab(tab, toggleValue);
            });

            if (tab.name == _popupData.StartFrom)
            {
                // Turning the toggle on fires the listener added above, which shows this tab and
                // makes it _currentTab.
                tab.Toggle.isOn = true;
                if (tab is AssetTab)
                {
                    (tab as AssetTab).ChangeActiveTab(true);
                }
            }
        }
        _started = true;
    }

    public override void OnClose()
    {
        base.OnClose();
        _logManager.logAction(200220);
        if(_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.ShowAllExceptTop("TasksPopup");
            _sceneResourceHolder.Hud.ShowSettingsButton("TasksPopup");
            _sceneResourceHolder.Hud.EnableInteractions("TasksPopup");
        }
        _characterManager.ShowCharacters("TasksPopup");
        // The callback runs after the HUD and characters are restored.
        if (Data.Callback != null)
        {
            Data.Callback();
        }
    }

    private void OnDestroy()
    {
        base.OnDestroy();
        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.SetChildIndexBelowOfPopups("TasksPopup");
        }
    }

    #region Interactions
    /// <summary>
    /// Also passes the lock to every tab, so its items follow the close button's state.
    /// </summary>
    public void SetInteraction(bool value)
    {
        CloseButton.enabled = value;
        Tabs.ForEach(t =>
        {
            t.Toggle.enabled = value;
            t.SetInteraction(value);
        });

    }

    /// <summary>
    /// A toggle group sends false to the old tab and true to the new one, so only the newest tab
    /// stays active and current.
    /// </summary>
    public void ShowTab(BaseTab Tab, bool active)
    {
        Tab.gameObject.SetActive(active);
        if (active)
        {
            _currentTab = Tab;
            if (_started)
            {
                Tab.OnOpenedByTabClick();
            }
        }
    }

    /// <summary>
    /// The close button is enabled only when no spend animation holds the popup locked.
    /// </summary>
    public bool IsReady()
    {
        return CloseButton.enabled;
    }

    /// <summary>
    /// Returns false and logs an error unless the current tab is a TasksTab.
    /// </summary>
    public bool DoRandomTask()
    {
        if (_currentTab is TasksTab)
        {
            return (_currentTab as TasksTab).DoRandomTask();
        }
        else
        {
            Debug.LogError("TasksTab required for DoRandomTask action");
        }
        return false;
    }
    #endregion
    
    #region InspectorExposedMethods
    public void Close()
    {
        PopupManager.Hide<TasksPopup>();
    }

    public override void PlayShowAnimation(Action callback = null)
    {
        base.PlayShowAnimation(() =>
        {
            EnterAnimationFinished = true;
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Outside clicks and Escape are ignored while interaction is locked.
    /// </summary>
    public override void OnOutsideClick()
    {
        if (CloseButton.enabled)
        {
            Close();    
        }
    }

    public override void OnEscapePressed()
    {
        if (CloseButton.enabled)
        {
            Close();    
        }
    }

    #endregion
}
