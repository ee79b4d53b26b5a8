/*
 * Holds serializable skin set definitions, each naming its area and member item ids, plus a
 * ScriptableObject collection that looks sets up by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SkinSetData
{
    public int id;
    public string name;
    public string templateName;
    public int areaId;
    public List<int> itemIdList = new List<int>(); 
    
    public bool HasItem(int itemId)
    {
        return itemIdList.Contains(itemId);
    }
}

public class SkinSetCollection : ScriptableObject
{
    public List<SkinSetData> skinSets = new List<SkinSetData>();

    public SkinSetData GetSkinSet(int skinSetId)
    {
        // Find returns null when no set has the id; if ids repeat, the first match is returned.
        return skinSets.Find(s => s.id == skinSetId);
    }
}
