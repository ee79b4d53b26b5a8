/*
 * Indexes the area's child map items by GameObject name so other code can fetch them by name. The
 * editor-only PreProcess command fills two serialized, index-aligned lists of items and names, and
 * preprocesses each item. When Unity deserializes the component, OnAfterDeserialize rebuilds the
 * in-memory lookup from those lists, and GetItem and GetItemList read only that lookup. Two more
 * context-menu tools remap sprite sorting layers and log sprite paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapAreaComponent : MonoBehaviour, ISerializationCallbackReceiver
{
    /// <summary>
    /// Not serialized; it holds entries only after OnAfterDeserialize has filled it from the two
    /// lists below.
    /// </summary>
    private readonly Dictionary<string, MapItemBase> _itemLookup = new();

    [SerializeField] private List<string> _itemNames;
    [SerializeField] private List<MapItemBase> _items;

    public MapItemBase GetItem(string itemName)
    {
        // An unknown name leaves item at its default, so the method returns null rather than
        // throwing.
        _itemLookup.TryGetValue(itemName, out var item);
        return item;
    }

    public List<MapItemBase> GetItemList()
    {
        var itemList = new List<MapItemBase>();

        foreach (var val in _itemLookup)
            itemList.Add(val.Value);

        return itemList;
    }

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        if (_items == null || _itemNames == null)
            return;

        if (_items.Count != _itemNames.Count)
            Debug.LogError("Broken Area", this);

        for (var i = 0; i < _items.Count; i++)
            _itemLookup[_itemNames[i]] = _items[i];
    }

    [ContextMenu("PreProcess")]
    public void PreProcess()
    {
        // Without the include-inactive flag, items on inactive children are left out.
        _items = gameObject.GetComponentsInChildren<MapItemBase>().ToList();
        _itemNames = _items.Select(g => g.name).ToList();

        foreach (var item in _items)
            item.PreProcess();
    }

    [ContextMenu("Fix Layers")]
    private void FixLayers()
    {
        // Groups every child renderer, inactive ones too, by its current sorting layer; groups
        // matching none of the names below keep their layer.
        GetComponentsInChildren<SpriteRenderer>(true).GroupBy(r => r.sortingLayerName).ForEach(delegate(IGrouping<string, SpriteRenderer> grouping)
        {
            var key = grouping.Key;
            if (key == "Floor1" || key == "Floor2")
            {
                grouping.ForEach(delegate(SpriteRenderer r) {
                    r.sortingLayerName = "Floor";
                });
                return;
            }
            if (key == "Wall1" || key == "Wall3")
            {
                grouping.ForEach(delegate(SpriteRenderer r) {
                    r.sortingLayerName = "Wall";
                });
                return;
            }
            if (key == "Interior1" || key == "Interior3")
            {
                grouping.ForEach(delegate(SpriteRenderer r) {
                    r.sortingLayerName = "Interior";
                });
            }
        });
    }

    [ContextMenu("List Atlas Paths")]
    private void ListAtlasPathsEditor()
    {
        var componentsInChildren = gameObject.GetComponentsInChildren<SpriteItemVisual>(true);
        var componentsInChildren2 = gameObject.GetComponentsInChildren<NonItemSpriteVisual>(true);
        var spritePath = new List<string>();

        componentsInChildren.ForEach(delegate(SpriteItemVisual v)
        {
            spritePath.AddRange(v.SpritePaths);
        });
        componentsInChildren2.ForEach(delegate(NonItemSpriteVisual v)
        {
            spritePath.AddRange(v.spritePaths);
        });
        // Prints one path per line, with the SpriteItemVisual paths first.
        Debug.Log(string.Join("\n", spritePath.ToArray()));
    }
}
