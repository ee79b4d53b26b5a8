/*
 * Loads and caches one sprite per quest id from the "task_icons" bundle. Start waits until both
 * managers report ready, then preloads icons for the quests that have not fully ended, and only
 * then subscribes for quest refreshes. Refreshes load icons for quests that become visible and
 * drop cached icons for hidden ones. OnDestroy unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Calnero.AssetBundles.ConditionalLoader;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.quests;

public class TaskIconProvider : MonoBehaviour, IQuestSubscriber
{
    [Inject] private AssetBundleManager _assetBundleManager;
    [Inject] private ExtendedQuestManager _extendedQuestManager;
    [Inject] private QuestManager _questManager;

    /// <summary>
    /// A key mapped to null means a load has started but not yet returned.
    /// </summary>
    private readonly Dictionary<int, Sprite> _questSpriteCache = new Dictionary<int, Sprite>();

    private IEnumerator Start()
    {
        // Preloading before the managers are ready would start loads that depend on an asset
        // manager that cannot serve them yet.
        yield return new WaitUntil(() => _assetBundleManager.IsReady() && _extendedQuestManager.IsReady());
        var activeQuests = _questManager.activeQuestCollection.GetActiveQuests(quest => !quest.IsEndedCompletely());
        foreach (var quest in activeQuests)
        {
            // A null callback here only fills the cache.
            GetSprite(quest.Id, null);
        }
        Subscribe();
    }

    private void OnDestroy()
    {
        CancelSubscription();
    }
    
    public void Subscribe()
    {
        _questManager.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        // Without this check, destroying the object when the quest manager field is null would
        // throw.
        if (_questManager != null)
        {
            _questManager.RemoveDelegate(this);
        }
    }
    public void QuestRefreshed(ActiveQuest quest)
    {
        if (quest.IsVisible())
        {
            // A pending null entry still counts as present, so a refresh during a load does not
            // start a second one.
            if (!_questSpriteCache.ContainsKey(quest.Id))
            {
                GetSprite(quest.Id, null);
            }
        }
        else
        {
            // The next request for a hidden quest loads the icon again.
            _questSpriteCache.Remove(quest.Id);
        }
    }

    /// <summary>
    /// A cached sprite is passed to the callback at once and no load is started; while a load is
    /// still running another one starts, so this callback is called too.
    /// </summary>
    public void GetSprite(int questId, Action<Sprite> callback)
    {
        if (_questSpriteCache.TryGetValue(questId, out var spriteCache) && spriteCache != null)
        {
            if (callback != null)
            {
                callback(spriteCache);
            }
            return;
        }
        // Marks the load as pending before it starts, so ContainsKey checks see it even if the
        // load never returns.
        _questSpriteCache[questId] = null;
        _assetBundleManager.LoadAsset<Sprite>("task_icons", "task_" + questId, sprite =>
        {
            _questSpriteCache[questId] = sprite;
            if (callback != null)
            {
                callback(sprite);
            }
        });
    }
}
