/*
 * Builds the cookbook list from every food sorted by order, marking each as locked or unlocked,
 * and plays an unlock animation for the food named in the tasks popup data. Clicking a food swaps
 * the list for a tip view of it. Going back or disabling the tab restores the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.xml;

public class CookbookTab : MonoBehaviour
{
    [Inject] private PopupManager popupManager;
    [Inject] private FoodManager foodManager;
    [Inject] private LogManager _logManager;
    [Inject] private BadgeManager badgeManager;

    [SerializeField] private CookbookItem CookbookItemPrefab;
    [SerializeField] private ScrollRect ScrollRect;
    [SerializeField] private ScrollRectEnsureVisible ScrollRectEnsureVisible;
    [SerializeField] private TasksPopup TasksPopup;
    [SerializeField] private CookbookTip CookbookTip;

    /// <summary>
    /// Holds the created items in sorted order so the food named in the popup data can be looked up
    /// by id.
    /// </summary>
    private List<CookbookItem> _items = new List<CookbookItem>();

    private void Start()
    {
        // Starts on the list view with the tip hidden.
        OnBackClick();

        var foods = foodManager.GetFoods();
        var sortedFoods = foods.OrderBy(f => f.Order);

        foreach (var f in sortedFoods)
        {
            var item = Instantiate(CookbookItemPrefab, ScrollRect.content, false);
            item.Init(f, foodManager.IsUnlocked(f.Id), ScrollRectEnsureVisible, TasksPopup, foodManager, this);
            _items.Add(item);
        }

        TasksPopupData _data = TasksPopup.Data as TasksPopupData;
        // The popup data is cast to TasksPopupData; a null or empty UnlockFood skips the
        // animation.
        if (!string.IsNullOrEmpty(_data.UnlockFood))
        {
            _items.Find((item) => item.Data.Id == _data.UnlockFood).PlayUnlockAnimation();
        }

        badgeManager.ClearBadge("taskpopup.cookbook");
    }

    public void OnFoodClick(FoodInfo data)
    {
        CookbookTip.SetFoodData(data);
        CookbookTip.gameObject.SetActive(true);
        ScrollRect.gameObject.SetActive(false);
    }

    public void OnBackClick()
    {
        ScrollRect.gameObject.SetActive(true);
        CookbookTip.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        OnBackClick();
    }
}
