/*
 * Shows a popup introducing the active quests and completes when the popup calls back.
 */
using System.Collections.Generic;
using com.calnero.quests;
using UnityEngine;
using Zenject;

public class NewTaskIntroduce : CutsceneCommand
{
    [Inject]
    private ExtendedQuestManager _extendedQuestManager;

    [Inject]
    private PopupManager _popupManager;

    /// <summary>
    /// Static, so the prefab is loaded from Resources on the first Start and reused by every later
    /// instance.
    /// </summary>
    public static TaskIntroducePopup TaskIntroducePopupPrefab;

    public override void Start()
    {
        base.Start();
        List<ActiveQuest> activeQuests = _extendedQuestManager.GetActiveQuests();
        if (TaskIntroducePopupPrefab == null)
        {
            TaskIntroducePopupPrefab = Resources.Load<TaskIntroducePopup>("Prefabs/TaskIntroduce/TaskIntroducePopup");
        }
        GameObject.Instantiate(TaskIntroducePopupPrefab, _popupManager.DefaultCanvas).Init(activeQuests,
            () => { Complete(); });
    }
}
