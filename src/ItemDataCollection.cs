/*
 * Asset holding the serialized item list and answering linear lookups by id or template name; its
 * serialization callbacks are empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemDataCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<ItemData> itemList = new List<ItemData>();

    public ItemData GetItemById(int id)
    {
        var itemData = itemList.FirstOrDefault((it) => it.id == id);
        return itemData;
    }
    
    public ItemData GetItemByTemplateName(string templateName)
    {
        // Matches the template name only, ignoring area, so the earliest entry wins; returns null
        // when nothing matches.
        var itemData = itemList.FirstOrDefault((it) => it.templateName == templateName);
        return itemData;
    }

    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
    }
}
