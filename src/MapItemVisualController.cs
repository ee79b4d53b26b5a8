/*
 * Acts as the front for a map item's visuals. PreProcess finds up to three sub-controllers among
 * the children: skin, repair and base. It then hands each of them this owner. ExecuteVisualCommand
 * routes a SetItemVisualState command by its type to the matching controller, and hides the base
 * visual first when a repair index or a skin is set. It returns that controller's promise, or an
 * already resolved one. Locator groups come from the first present controller, checked in base,
 * skin, repair order. The component also spawns one timed-quest indicator above the item's
 * collider bounds.
 */
using System.Collections.Generic;
using com.calnero.core.objective;
using DG.Tweening;
using PR.MapManagement;
using UnityEngine;
using UnityEngine.Serialization;

public class MapItemVisualController : MonoBehaviour
{
    public MapItemSkinController SkinController;
    public MapItemRepairController RepairController;
    public MapItemBaseVisualController BaseVisualController;

    private ItemData _itemData;
    private int _itemId;
    private TimedQuestMapIndicator _timedQuestMapIndicator;

    /// <summary>
    /// Falls back to the parent GameObject's name while no item data has been set.
    /// </summary>
    public string ItemTemplateName => _itemData != null ? _itemData.templateName : transform.parent.gameObject.name;

    public ItemData GetItemData()
    {
        return _itemData;
    }

    public void SetItemData(ItemData itemData)
    {
        _itemData = itemData;
    }

    public bool IsSkinnedItem()
    {
        // A negative ActiveSkinIndex means no skin is active.
        if (SkinController != null)
            return SkinController.ActiveSkinIndex >= 0;

        return false;
    }

    [ContextMenu("GetActiveLocatorGroups")]
    public List<MapLocatorGroupComponent> GetActiveLocatorGroups()
    {
        // Only the first non-null controller is asked, so a present base controller hides any skin
        // or repair locators.
        if (BaseVisualController != null)
        {
            return BaseVisualController.GetLocators();
        }

        if (SkinController != null)
        {
            return SkinController.GetLocators();
        }

        if (RepairController != null)
        {
            return RepairController.GetLocators();
        }

        return new List<MapLocatorGroupComponent>();
    }

    public MapLocatorGroupComponent GetLastActiveGroupComponent(ItemVisualBase itemBase)
    {
        // Find gives null when no group's ItemVisual matches itemBase.
        return GetActiveLocatorGroups().Find((c) => c.ItemVisual == itemBase);
    }

    public RSG.IPromise ExecuteVisualCommand(SetItemVisualState command,
        Dictionary<string, string> parameters)
    {
        RSG.IPromise cmdPromise = null;
        // Only Visible changes activation here. Other states, Invisible included, leave the
        // GameObject as it is.
        if (command.data.visualState != MapItemVisualStates.NoState)
        {
            if (command.data.visualState == MapItemVisualStates.Visible)
            {
                gameObject.SetActive(true);
            }
        }

        //repair
        if (SetItemVisualState.IsRepairCommand(command.data.commandType))
        {
            // Setting a repair index makes the base visual invisible before the repair controller
            // runs.
            if (command.data.commandType == VisualCommandTypes.SetRepairIndex)
            {
                if (BaseVisualController)
                {
                    BaseVisualController.SetVisualState(MapItemVisualStates.Invisible, false);
                }
            }

            if (RepairController)
            {
                cmdPromise = RepairController.ExecuteCommand(command);
            }
        }

        //skin
        if (SetItemVisualState.IsSkinCommand(command.data.commandType))
        {
            if (command.data.commandType == VisualCommandTypes.SetSkin)
            {
                if (BaseVisualController)
                {
                    BaseVisualController.SetVisualState(MapItemVisualStates.Invisible, false);
                }
            }

            if (SkinController)
            {
                cmdPromise = SkinController.ExecuteCommand(command);
            }
        }

        //base
        if (SetItemVisualState.IsBaseCommand(command.data.commandType))
        {
            if (BaseVisualController)
            {
                cmdPromise = BaseVisualController.ExecuteCommand(command);
            }
        }

        // If a command type falls into several categories, the later category's promise replaces
        // the earlier one. If none matched, a resolved promise is returned so callers can always
        // chain.
        return cmdPromise == null ? RSG.Promise.Resolved() : cmdPromise;
    }

    [ContextMenu("Show Indicator")]
    public void ShowIndicator(ActiveTask activeTask)
    {
        // At most one indicator per item. Later calls keep the first indicator and its task.
        if (_timedQuestMapIndicator != null)
        {
            return;
        }

        var canvas = GameObject.Find("WorldCanvas");
        var prefab = Resources.Load<TimedQuestMapIndicator>("TimedQuestMapIndicator");
        _timedQuestMapIndicator = Instantiate(prefab, canvas.transform);
        _timedQuestMapIndicator.SetTask(activeTask);

        var maxBounds = TorrerenGameObjectExtensions.GetMaxBoundsByCollider(gameObject);
        var boundsCenter = maxBounds.center;
        // Moves y to the bottom of the bounds, then up 95% of the height. Example: center.y 10 and
        // extents.y 5 give 5 + 9.5 = 14.5, just below the top at 15.
        boundsCenter.y -= maxBounds.extents.y;
        boundsCenter.y += maxBounds.extents.y * 2 * 0.95f;
        _timedQuestMapIndicator.transform.position = boundsCenter;
    }

    public void PreProcess()
    {
        // Passing true includes inactive children.
        SkinController = gameObject.GetComponentInChildren<MapItemSkinController>(true);
        RepairController = gameObject.GetComponentInChildren<MapItemRepairController>(true);
        BaseVisualController = gameObject.GetComponentInChildren<MapItemBaseVisualController>(true);

        if (SkinController != null)
            SkinController.PreProcess(this);

        if (RepairController != null)
            RepairController.PreProcess(this);

        if (BaseVisualController != null)
            BaseVisualController.PreProcess(this);
    }
}
