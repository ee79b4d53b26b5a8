/*
 * Shows one quest icon that removes itself on a timer. Init must hand over the quest, the sound
 * manager and the icon provider before Start runs. Start asks for the icon, plays a sound and
 * starts the exit countdown.
 */
using System.Collections;
using FluxCore;
using Calnero.Level;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TaskIntroduceItem : MonoBehaviour
{
    [SerializeField] private Image TaskIcon;
    [SerializeField] private Animator Animator;
    [SerializeField] private float IdleTime = 2f;
    [SerializeField, Tooltip("Duration of exit animation")] private float ExitTime = .35f;

    private com.calnero.quests.ActiveQuest _activeQuest;
    private com.calnero.sounds.SoundManager _soundManager;
    private TaskIconProvider _taskIconProvider;

    public void Init(com.calnero.quests.ActiveQuest activeQuest, com.calnero.sounds.SoundManager soundManager, TaskIconProvider taskIconProvider)
    {
        _activeQuest = activeQuest;
        _soundManager = soundManager;
        _taskIconProvider = taskIconProvider;
    }

    private void Start()
    {
        // The sprite may be set at once from the cache or later when the load finishes.
        _taskIconProvider.GetSprite(_activeQuest.Id, sprite => TaskIcon.sprite = sprite);
        _soundManager.PlaySound("4");
        StartCoroutine(WaitAndDestroy());
    }

    private IEnumerator WaitAndDestroy()
    {
        // The item lives IdleTime plus ExitTime; with the defaults that is 2 + 0.35 = 2.35
        // seconds.
        yield return new WaitForSeconds(IdleTime);
        Animator.Play("TaskIntroducePopup_Exit2");
        yield return new WaitForSeconds(ExitTime);
        // If the icon load finishes after the item is destroyed, the callback still writes to the
        // destroyed Image.
        Destroy(gameObject);
    }
}
