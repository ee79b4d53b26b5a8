/*
 * Serializable list of the skins that belong to one item id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkinGroup
{
    public int itemId;
    public List<SkinInfo> skinList = new List<SkinInfo>();

    public SkinInfo GetSkinInfo(int index)
    {
        // Matches the SkinInfo.index field, not the list position. Duplicates return the first
        // match, and a miss logs an error and returns null.
        var info = skinList.Find((skinInfo => skinInfo.index == index));
        if (info == null)
        {
            Debug.LogError("Skin Info not found for item : " + itemId + " , index : " + index);
        }

        return info;
    }
}
