/*
 * Supplies a rate-app flow, through IRateAppHandler, with its trigger actions, ask thresholds and
 * cooldown; it also opens the store page and queues two confirmation popups on the injected
 * PopupManager. The like popup picks a random character and keeps it, so the rate popup shown
 * afterwards uses the same one.
 */
using System;
using System.Collections.Generic;
using com.calnero.RateApp;
using com.calnero.utils;
using FluxCore.Adaptors;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

public class RateAppHandler : IRateAppHandler
{
    [Inject] private PopupManager _popupManager;

    public const string TriggerLevelUp = "LevelUp";
    /// <summary>
    /// Built once in the constructor, and this same list instance goes to both parameter objects.
    /// </summary>
    private readonly List<RateTriggerAction> _actionList;
    /// <summary>
    /// 3 * 60 * 60 = 10800, which is three hours when counted in the seconds GetServerTimeInSec
    /// returns.
    /// </summary>
    private const int TriggerActionCooldown = 3 * 60 * 60;
    private const int FirstAskPoint = 10;
    private const int OtherAskPoint = 20;
    private RateAppPopupData.Character _selectedCharacter;

    public RateAppHandler()
    {
        _actionList = new List<RateTriggerAction>
        {
            new RateTriggerAction(TriggerLevelUp, 1, 0),
        };
    }

    /// <summary>
    /// A cooldownIndex of 0 or below yields 10, and any index of 1 or more yields 20.
    /// </summary>
    public RateAppCooldownData GetCooldownParameters(int cooldownIndex)
    {
        return new RateAppCooldownData(_actionList, cooldownIndex > 0 ? OtherAskPoint : FirstAskPoint, TriggerActionCooldown);
    }

    public RateAppTriggerData GetTriggerParameters(int cooldownIndex)
    {
        return new RateAppTriggerData(_actionList, cooldownIndex > 0 ? OtherAskPoint : FirstAskPoint);
    }

    public void RedirectToStorePage()
    {
        StoreHelper.OpenStoreLink();
    }

    public void ShowLikeConfirmationPopup(UnityAction yesCallback, UnityAction noCallback)
    {
        // If ShowRateConfirmationPopup runs before this, the field still holds the enum's zero
        // value.
        _selectedCharacter = Utils.GetRandomEnum<RateAppPopupData.Character>();
        _popupManager.Queue<RateAppPopup>(new RateAppPopupData
        {
            Type = RateAppPopupData.ContentType.Like,
            DisplayCharacter = _selectedCharacter,
            YesAction = yesCallback,
            NoAction = noCallback
        });
    }

    public void ShowRateConfirmationPopup(UnityAction yesCallback, UnityAction noCallback)
    {
        _popupManager.Queue<RateAppPopup>(new RateAppPopupData
        {
            Type = RateAppPopupData.ContentType.Rate,
            DisplayCharacter = _selectedCharacter,
            YesAction = yesCallback,
            NoAction = noCallback
        });
    }

    public int GetServerTimeInSec()
    {
        return (int)Timestamp.GetServerTimeInSeconds();
    }
}
