/*
 * Connects quest events and cutscene signals in the main scene to the popup manager. Start hooks
 * the cutscene signal at once but waits until both the quest and area managers report ready before
 * subscribing to area and episode completion. Either completion opens an EpisodeCompletePopup with
 * the episode's rewards, under a different key for each. OnDestroy removes the quest handlers.
 */
using System.Collections;
using UnityEngine;
using Zenject;
using com.calnero.quests;
using FluxCore;

public class MainSceneEventListener : MonoBehaviour
{
    [Inject]
    private ExtendedQuestManager _extendedQuestManager;

    [Inject]
    private PopupManager _popupManager;

    [Inject]
    private CutsceneSignal _cutsceneSignal;

    [Inject]
    private AreaDataManager _areaDataManager;

    private IEnumerator Start()
    {
        _cutsceneSignal += OnCutsceneSignal;

        yield return new WaitUntil(() => _extendedQuestManager.IsReady() && _areaDataManager.IsReady());

        _extendedQuestManager.OnAreaComplete += OnAreaComplete;
        _extendedQuestManager.OnEpisodeComplete += OnEpisodeComplete;
    }

    private void OnDestroy()
    {
        // Removing handlers that were never added, as when the object is destroyed during the
        // wait, has no effect.
        if (_extendedQuestManager != null)
        {
            _extendedQuestManager.OnAreaComplete -= OnAreaComplete;
            _extendedQuestManager.OnEpisodeComplete -= OnEpisodeComplete;
        }
    }

    private void OnEpisodeComplete(EpisodeData episode, ActiveQuest quest)
    {
        _popupManager.Show<EpisodeCompletePopup>()
            .Init(EpisodeCompletePopup.EpisodeKey, episode.rewards);
    }

    private void OnAreaComplete(EpisodeData episode, ActiveQuest quest)
    {
        _popupManager.Show<EpisodeCompletePopup>()
            .Init(EpisodeCompletePopup.AreaKey, episode.rewards);
    }

    /// <summary>
    /// Both branches use the same lock name, so the end signal removes the lock that the start
    /// signal added and popups queued during the cutscene can show again.
    /// </summary>
    private void OnCutsceneSignal(bool isStarted)
    {
        if (isStarted)
        {
            _popupManager.AddQueueLock("cutscene");
        }
        else
        {
            _popupManager.RemoveQueueLock("cutscene");
        }
    }
}
