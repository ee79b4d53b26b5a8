/*
 * Spawns one TaskIntroduceItem per quest, one below the other, at SpawnInterval steps. After the
 * last item it waits, then destroys itself, and OnDestroy runs the optional callback. Init must
 * set the quest list before Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.quests;
using com.calnero.sounds;
using UnityEngine;
using Zenject;

public class TaskIntroducePopup : MonoBehaviour
{
    [Inject] private SoundManager _soundManager;
    [Inject] private TaskIconProvider _taskIconProvider;
    [SerializeField] private TaskIntroduceItem TaskIntroduceItemPrefab;
    [SerializeField] float SpawnInterval = .2f;

    public List<ActiveQuest> _activeQuests;
    private Action _callback;

    public void Init(List<ActiveQuest> activeQuests, Action callback = null)
    {
        _activeQuests = activeQuests;
        _callback = callback;
    }


    private void Start()
    {
        StartCoroutine(CreateItems());
    }

    private IEnumerator CreateItems()
    {
        for (int i = 0; i < _activeQuests.Count; i++)
        {
            var item = Instantiate(TaskIntroduceItemPrefab, transform);
            var rectT = item.GetComponent<RectTransform>();
            // Each item moves down by its index times its own height. For example, with a height
            // of 100, the item at index 2 moves 200 down.
            rectT.anchoredPosition -= new Vector2(0, i * rectT.sizeDelta.y);
            item.Init(_activeQuests[i], _soundManager, _taskIconProvider);
            yield return new WaitForSeconds(SpawnInterval);
        }
        // 2.35 seconds matches the default lifetime of an item, so the last item has finished
        // before the popup goes.
        yield return new WaitForSeconds(2.35f);
        Destroy(gameObject);
    }

    protected void OnDestroy()
    {
        // The callback also runs if the popup is destroyed before every item has spawned.
        if (_callback != null)
        {
            _callback();
        }
    }
}
