/*
 * Loads the skin groups, skin sets and item thumbnail bundle, then the persisted unlock and
 * selection state kept under the "Skin" flux key. Initialization waits until the base class and
 * the data manager are both ready. It then starts three asynchronous reads and waits while any
 * asset is pending. After that it loads the flux data and marks itself ready. UnlockSkin and
 * SetSkinSelected change the local SkinUnlockInfo, then call Save. SaveFluxData writes both parts
 * back and syncs them under the same key. The lookups for groups, infos, sets and sprites read the
 * loaded collections and bundle, so they need initialization to have finished.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

public class SkinInfoManager : BaseManager<SkinInfoManager>
{
    /// <summary>
    /// Prefix of the asset paths inside the thumbnail bundle.
    /// </summary>
    private const string SpriteBasePath = "Assets/_Sources/Textures/ItemThumbnails/";
    
    [Inject] private DataManager _dataManager;

    private SkinSetCollection _skinSetCollection;
    private SkinGroupCollection _skinGroupCollection;
    /// <summary>
    /// Rebuilt in LoadFluxData even when no flux data exists, so queries work before anything is
    /// saved.
    /// </summary>
    private SkinUnlockInfo skinUnlockInfo;
    
    private AssetBundle _itemThumbnailBundle;

    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _dataManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        //icon
        ReadCollection<SkinGroupCollection>("SkinGroups", collection => _skinGroupCollection = collection);
        ReadCollection<SkinSetCollection>("Skins", collection => _skinSetCollection = collection);
        GetAssetBundleLocked("item_thumbnails", nameof(SkinInfoManager), bundle => _itemThumbnailBundle = bundle);
        // All three reads must finish first, or the collections and bundle used below could still
        // be null.
        yield return new WaitWhile(IsWaitingAnyAsset);
        
        LoadFluxData();
        SetManagerReady();
    }

    protected override void LoadFluxData()
    {
        skinUnlockInfo = new SkinUnlockInfo();

        // If no "Skin" data exists, the unlock state stays the new empty instance.
        var fluxData = _dataManager.GetFluxData<FluxSkinData>("Skin");

        if (fluxData != null)
        {
            skinUnlockInfo.unlockInfo = SkinUnlockInfo.CreateCopyOfUnlockInfo(fluxData.unlockInfo);
            skinUnlockInfo.selectionInfo = SkinUnlockInfo.CreateCopyOfSelectionInfo(fluxData.selectionInfo);
        }
    }

    protected override void SaveFluxData(bool isImmediate)
    {
        var fluxData = _dataManager.GetFluxData<FluxSkinData>("Skin");
        if (fluxData != null)
        {
            // Both parts are written back, then synced under the same key they were read from.
            fluxData.unlockInfo = SkinUnlockInfo.CreateCopyOfUnlockInfo(skinUnlockInfo.unlockInfo);
            fluxData.selectionInfo = SkinUnlockInfo.CreateCopyOfSelectionInfo(skinUnlockInfo.selectionInfo);
            _dataManager.SyncFluxData("Skin", fluxData);
        }
    }

    public void UnlockSkin(int itemId, int skinIndex)
    {
        skinUnlockInfo.UnlockSkin(itemId, skinIndex);
        Save();
    }

    public void SetSkinSelected(int itemId, int skinIndex)
    {
        skinUnlockInfo.SetSkinSelected(itemId, skinIndex);
        Save();
    }

    public int GetSelectedSkin(int itemId)
    {
        return skinUnlockInfo.GetSkinSelected(itemId);
    }

    public SkinGroup GetSkinGroup(int itemId)
    {
        return _skinGroupCollection.GetSkinGroup(itemId);
    }

    /// <summary>
    /// Returns null with a logged error when either the group or the skin index is missing.
    /// </summary>
    public SkinInfo GetSkinInfo(int itemId, int index)
    {
        SkinInfo info = null;

        var skinGroup = _skinGroupCollection.GetSkinGroup(itemId);

        if (skinGroup != null)
        {
            info = skinGroup.GetSkinInfo(index);
        }
        else
        {
            Debug.LogError("Skin Group Info not found for item : " + itemId);
        }

        return info;
    }

    public SkinSetData GetSkinSetData(int setId)
    {
        return _skinSetCollection.GetSkinSet(setId);
    }

    public bool IsSkinUnlocked(int itemId, int skinIndex)
    {
        return skinUnlockInfo.IsSkinUnlocked(itemId, skinIndex);
    }

    public bool IsItemSkinned(int itemId)
    {
        return skinUnlockInfo.IsItemSkinned(itemId);
    }
    
    public List<int> GetSkinUnlockedItemList()
    {
        var keyList = new List<int>();
        
        foreach (var kvp in skinUnlockInfo.unlockInfo)
        {
            // Keys are strings parsed as item ids. A non-numeric key makes int.Parse throw a
            // FormatException.
            keyList.Add(int.Parse(kvp.Key));
        }

        return keyList;
    }

    public bool IsFirstSkinUnlocked()
    {
        // True as soon as any item has an unlock entry.
        return skinUnlockInfo.unlockInfo.Count > 0;
    }

    public Sprite GetSkinSprite(AreaData areaData, ItemData itemData, int order)
    {
        // order is zero-based but the file numbers start at 1. Example: area "Area1", item "Tree"
        // and order 0 give SpriteBasePath + "SkinThumbnails/Area1/Tree_Skin_1.png".
        var assetPath = FluxUtils.stringArrayToString(
            SpriteBasePath,
            "SkinThumbnails/",
            areaData.templateName, "/",
            itemData.templateName,
            "_Skin_", (order + 1).ToString(), ".png");

        var sprite = _itemThumbnailBundle.LoadAsset<Sprite>(assetPath);

        return sprite;
    }
    
    public Sprite GetSkinSetSprite(AreaData areaData, SkinSetData ssd, int order)
    {
        // Same naming scheme, placed under SkinSetThumbnails and using the set's template name.
        var assetPath = FluxUtils.stringArrayToString(
            SpriteBasePath,
            "SkinSetThumbnails/",
            areaData.templateName, "/",
            ssd.templateName,
            "_Skin_", (order + 1).ToString(), ".png");

        var sprite = _itemThumbnailBundle.LoadAsset<Sprite>(assetPath);

        return sprite;
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }
}
