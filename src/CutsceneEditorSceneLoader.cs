/*
 * Waits in a coroutine until the item data, asset bundle and area data managers report ready, then
 * asks the area loader to load each area the area data manager lists, in list order.
 */
using System.Collections;
using Calnero.AssetBundles.ConditionalLoader;
using UnityEngine;
using com.calnero.puzzlecafe;
using Zenject;

public class CutsceneEditorSceneLoader : MonoBehaviour
{
    [Inject] private ItemDataManager _itemDataManager;
    [Inject] private AreaLoader _areaLoader;
    [Inject] private AreaDataManager _areaDataManager;
    [Inject] private CharacterInfoManager _characterInfoManager;
    [Inject] private AssetBundleManager _assetBundleManager;
    [Inject] private DialogManager _dialogManager;
    
    private IEnumerator Start()
    {
        // WaitUntil re-checks IsManagersReady every frame, so the loop runs on the first frame all
        // three are ready.
        yield return new WaitUntil(IsManagersReady);
        foreach (var area in _areaDataManager.GetAreaList())
        {
            _areaLoader.LoadArea(area);
        }
    }

    private bool IsManagersReady()
    {
        return _itemDataManager.IsReady()
               && _assetBundleManager.IsReady()
               && _areaDataManager.IsReady();
    }
}
