/*
 * Keeps a curtain object shown from Start until seven injected managers all report ready, then
 * hides it. WaitUntil checks once per frame.
 */
using FluxCore.DataGenerator;
using System.Collections;
using System.Collections.Generic;
using Tween.Command;
using UnityEngine;
using Zenject;
using com.calnero.localization;
using com.calnero.puzzlecafe;

public class CutsceneTestSceneLoader : MonoBehaviour
{
    [Inject]
    private DataManager _dataManager;
    [Inject]
    private TimeManager _timeManager;
    [Inject]
    private ItemDataManager _itemDataManager;
    [Inject]
    private SkinInfoManager _skinInfoManager;
    [Inject]
    private CutsceneManager _cutsceneManager;
    [Inject]
    private ExtendedQuestManager _extendedQuestManager;
    [Inject]
    private BadgeManager _badgeManager;

    public GameObject curtain;

    IEnumerator Start()
    {
        curtain.gameObject.SetActive(true);
        yield return new WaitUntil(IsManagersReady);
        curtain.gameObject.SetActive(false);
    }

    private bool IsManagersReady()
    {
        // && stops at the first manager that is not ready, so later managers are not asked in that
        // frame.
        return
            _dataManager.IsReady() &&
            _cutsceneManager.IsReady() &&
            _timeManager.IsReady() && 
            _itemDataManager.IsReady() &&
            _extendedQuestManager.IsReady() &&
            _skinInfoManager.IsReady() &&
            _badgeManager.IsReady();
    }
}
