/*
 * Loads a list of area records from a ScriptableObject asset and answers lookups over it. Each
 * AreaData builds two Resources paths from its templateName and loads a room prefab and its
 * locator prefab, either one at a time on first request or both together in a coroutine, caching
 * them on the instance. AreaDataCollection holds the serialized list and returns the first match
 * by id, name or template name. AreaDataManager reads the collection named "Areas" in its
 * initialization coroutine, waits until no asset load is pending and only then marks itself ready;
 * its lookups dereference the stored collection, so they need that step done first.
 */
using com.calnero.managers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class AreaData
{
    /// <summary>
    /// Appended to templateName in both resource paths; with templateName "Cave" the template path
    /// is Prefabs/Rooms/Cave_processed and the locator path is
    /// Prefabs/Rooms/Locators/Cave_processed_Locators.
    /// </summary>
    private const string AreaPostFix = "_processed";

    public int id;
    public string name;
    public string templateName;
    public int order;

    private GameObject _cachedTemplate;
    private GameObject _cachedLocator;

    /// <summary>
    /// Loads only while the cache is empty, so a failed load that returned null is tried again on
    /// the next call rather than remembered.
    /// </summary>
    public GameObject GetTemplate()
    {
        if (_cachedTemplate != null)
        {
            return _cachedTemplate;
        }

        _cachedTemplate = Resources.Load<GameObject>(GetTemplatePath());
        return _cachedTemplate;
    }

    public GameObject GetLocator()
    {
        if (_cachedLocator != null)
        {
            return _cachedLocator;
        }

        _cachedLocator = Resources.Load<GameObject>(GetLocatorPath());
        return _cachedLocator;
    }

    /// <summary>
    /// Both async loads start before either is awaited, so they run side by side; the results
    /// overwrite both caches even if GetTemplate or GetLocator filled them earlier, and the
    /// callback runs only after both finish.
    /// </summary>
    public IEnumerator LazyLoadTemplate(Action callback = null)
    {
        var templateRequest = Resources.LoadAsync<GameObject>(GetTemplatePath());
        var locatorRequest = Resources.LoadAsync<GameObject>(GetLocatorPath());

        yield return templateRequest;
        yield return locatorRequest;

        _cachedTemplate = templateRequest.asset as GameObject;
        _cachedLocator = locatorRequest.asset as GameObject;

        if (callback != null)
        {
            callback();
        }
    }

    private string GetTemplatePath()
    {
        return $"Prefabs/Rooms/{templateName}{AreaPostFix}";
    }

    private string GetLocatorPath()
    {
        return $"Prefabs/Rooms/Locators/{templateName}{AreaPostFix}_Locators";
    }
}


public class AreaDataCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<AreaData> areaList = new List<AreaData>();


    public AreaData GetAreaById(int id)
    {
        // FirstOrDefault gives null when nothing matches and the earliest entry when ids repeat.
        var data = areaList.FirstOrDefault(ad => ad.id == id);
        return data;
    }

    public AreaData GetAreaByName(string name)
    {
        var data = areaList.FirstOrDefault(ad => ad.name == name);
        return data;
    }

    public AreaData GetAreaByTemplateName(string templateName)
    {
        var data = areaList.FirstOrDefault(ad => ad.templateName == templateName);
        return data;
    }

    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
    }
}

public sealed class AreaDataManager : BaseManager<AreaDataManager>
{
    private AreaDataCollection _areaDataCollection;

    protected override bool IsPersistent { get { return false; } }

    protected override IEnumerator InitializeManager()
    {
        ReadCollection<AreaDataCollection>("Areas", collection => { _areaDataCollection = collection; });

        // WaitWhile polls IsWaitingAnyAsset every frame, so the ready flag is set only after the
        // ReadCollection callback has had its chance to store the collection.
        yield return new WaitWhile(IsWaitingAnyAsset);

        SetManagerReady();
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }

    public AreaData GetAreaByTemplateName(string templateName)
    {
        var data = _areaDataCollection.GetAreaByTemplateName(templateName);
        return data;
    }

    public AreaData GetAreaById(int areaId)
    {
        var data = _areaDataCollection.GetAreaById(areaId);
        return data;
    }

    public List<AreaData> GetAreaList()
    {
        // Returns a new list sorted by id, so callers can reorder it without touching the
        // collection; the order field plays no part here.
        var orderedList = _areaDataCollection.areaList.OrderBy(a => a.id).ToList();
        return orderedList;
    }
}
