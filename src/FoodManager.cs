/*
 * Loads food definitions and a sprite atlas at startup, tracks foods unlocked by tasks and draws a
 * random unlocked food weighted toward recent unlocks. Initialization starts the collection read,
 * loads the atlas, waits until no asset is pending, then marks the manager ready. Unlocks are
 * appended in order. CalculateFoodWeights must run after unlocking and before
 * GetRandomUnlockedFood, because the draw uses the cumulative weights and total that it stores.
 * The sprite helpers look up atlas sprites by each food's thumbnail path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using com.calnero.managers.exchangeManager;
using Zenject;
using UnityEngine.U2D;
using UnityEngine;
using UnityEngine.Assertions;
using com.calnero.xml;
using Random = UnityEngine.Random;

public sealed class FoodManager : BaseManager<FoodManager>
{
    [Inject] GameConfigurationManager _gameConfigurationManager;
    [Inject] BadgeManager _badgeManager;
    /// <summary>
    /// Kept in unlock order. Adding the same id twice stores it twice, and each copy takes its own
    /// weight slot.
    /// </summary>
    List<FoodInfo> _taskUnlockedFoods = new List<FoodInfo>();

    private FoodInfoCollection Foods;
    private SpriteAtlas FoodAtlas;

    private const string FoodCollectionPath = "Foods";
    private const string FoodAtlasPath = "Atlases/FoodAtlas";

    private int _cumulativeFoodWeight=0;
    
    public override void AddDelegate(ISubscriber subscriber)
    {
        // Not implemented
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
        // Not implemented
    }

    protected override IEnumerator InitializeManager()
    {
        ReadCollection<FoodInfoCollection>(FoodCollectionPath, collection => Foods = collection);
        FoodAtlas = Resources.Load<SpriteAtlas>(FoodAtlasPath);

        // Foods is set by the asynchronous read callback, so it is null until this wait ends.
        yield return new WaitWhile(IsWaitingAnyAsset);
        SetManagerReady();
    }

    public bool IsUnlocked(string foodId)
    {
        return _taskUnlockedFoods.Any(f => f.Id == foodId);
    }

    public void AddTaskUnlockedFood(string id,bool firstTime)
    {
        // The id must exist in the loaded collection; GetFood indexes FoodDic directly.
        _taskUnlockedFoods.Add(GetFood(id));
        // Badges are added only on the first unlock, so reloading saved unlocks can pass false and
        // avoid repeating them.
        if (firstTime)
        {
            _badgeManager.AddBadge("taskpopup.cookbook");
            _badgeManager.AddBadge("taskpopup.asset");
            // The per-food key appends the id, so id "12" gives "taskpopup.cookbook.food12".
            _badgeManager.AddBadge("taskpopup.cookbook.food" + id);
        }
    }

    /// <summary>
    /// Gives the newest unlock (last in the list) the largest weight, then the second and third
    /// newest, and every older food the default weight. With defaults and four foods the weights
    /// are 13000, 5000, 3000, 1000, and the running totals, oldest first, are 1000, 4000, 9000, 22000.
    /// </summary>
    public void CalculateFoodWeights() 
    {
        // Reset so a repeated call rebuilds the totals instead of adding to the previous ones.
        _cumulativeFoodWeight = 0;
        // The loop walks forwards in unlock order, so the newest food gets the largest cumulative
        // value. The Sort afterwards keeps the list in ascending cumulative order, which
        // GetRandomUnlockedFood relies on, and list order still matches unlock order when this
        // is called again.
        for(int i= 0; i < _taskUnlockedFoods.Count; i++)
        {
            // With a single food only this branch runs, so it gets 13000 by default; with two
            // foods the weights are 5000 then 13000.
            if (i == _taskUnlockedFoods.Count - 1)
            {
                _taskUnlockedFoods[i].Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.LastUnlockedWeight", 13000);
            }
            else if (i == _taskUnlockedFoods.Count-2)
            {
                _taskUnlockedFoods[i].Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.SecondToLastPreviousUnlockedWeight", 5000);
            }
            else if (i == _taskUnlockedFoods.Count-3)
            {
                _taskUnlockedFoods[i].Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.ThirdToLastPreviousUnlockedWeight", 3000);
            }
            else
            {
                _taskUnlockedFoods[i].Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.DefaultUnlockedWeight", 1000);
            }

            // Each food stores the running total up to and including itself, which marks the top
            // of its range in the draw.
            _cumulativeFoodWeight += _taskUnlockedFoods[i].Weight;
            _taskUnlockedFoods[i].CumulativeWeight = _cumulativeFoodWeight;
        }
        _taskUnlockedFoods.Sort(FoodInfo.CumulativeWeightAscending);
    }

    [ContextMenu("GetRandomUnlockedFood")]
    public FoodInfo GetRandomUnlockedFood()
    {
        if(_taskUnlockedFoods.Count>0)
        {
            // Unity's integer Random.Range excludes the maximum, so the draw runs from 1 to total
            // - 1. With totals 1000, 4000, 9000 and 22000, a draw of 5000 passes 1000 and 4000 and
            // stops at the third food (9000). Draws from 9001 to 21999 pick the newest food.
            int randValue = Random.Range(1, _cumulativeFoodWeight);
            for (int i = 0; i < _taskUnlockedFoods.Count; i++)
            {
                if(randValue<=_taskUnlockedFoods[i].CumulativeWeight)
                {
                    return _taskUnlockedFoods[i];
                }
            }
            // Reached only if the draw exceeds every stored cumulative weight; the last list entry
            // is returned instead.
            Debug.LogError("No food selected for random unlocked.");
            return _taskUnlockedFoods.Last();
        }
        else
        {
            Debug.LogError("Unlocked food count 0");
            // Callers get null when nothing has been unlocked.
            return null;
        }
    }

    public FoodInfo GetFood(string id)
    {
        return Foods.FoodDic[id];
    }

    public List<FoodInfo> GetFoods()
    {
        return Foods.Foods;
    }

    public Sprite GetSpriteOfFood(FoodInfo foodInfo)
    {
        return FoodAtlas.GetSprite(foodInfo.Thumbnail.spritePath);
    }

    public Sprite GetLockedSpriteOfFood(FoodInfo foodInfo)
    {
        // The locked sprite name is the thumbnail path plus "Locked", so "Soup" becomes
        // "SoupLocked".
        return FoodAtlas.GetSprite(foodInfo.Thumbnail.spritePath + "Locked");
    }

    public Sprite GetRandomUnlockedFoodSprite()
    {
        return GetSpriteOfFood(GetRandomUnlockedFood()); 
    }
}
