/*
 * Loads the Items collection during manager start-up and serves item lookups from it.
 * InitializeManager requests the asset through ReadCollection, waits while any asset is still
 * pending, then marks the manager ready. Every lookup dereferences the loaded collection, so
 * callers need the manager ready first.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.helpers;
using com.calnero.managers;
using UnityEngine;

public class ItemDataManager : BaseManager<ItemDataManager>
{
    private ItemDataCollection _itemDataCollection;

    protected override bool IsPersistent { get { return false; } }

    protected override IEnumerator InitializeManager()
    {
        ReadCollection<ItemDataCollection>("Items", collection => _itemDataCollection = collection);

        yield return new WaitWhile(() => IsWaitingAnyAsset());

        SetManagerReady();
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }

    public ItemData GetItemById(int id)
    {
        return _itemDataCollection.itemList.Find(i => i.id == id);
    }
    
    /// <summary>
    /// Unlike the collection's own lookup, both template name and area must match; List.Find
    /// returns null otherwise.
    /// </summary>
    public ItemData GetItemByTemplateName(string templateName, int areaId)
    {
        return _itemDataCollection.itemList.Find(i => i.templateName == templateName && i.areaId == areaId);
    }

    public List<ItemData> GetItemListByAreaId(int areaId)
    {
        // FindAll builds a new list, empty when no item has the area.
        var items = _itemDataCollection.itemList.FindAll(i => i.areaId == areaId);
        return items;
    }


}
