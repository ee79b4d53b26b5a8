/*
 * Tracks, per map item, which skin indices are unlocked and which one is selected, keyed by the
 * item id as a string. An item counts as skinned once any index is unlocked. A selection is stored
 * only for unlocked indices. The static helpers make independent copies of both dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkinUnlockInfo
{
    public Dictionary<string, List<int>> unlockInfo = new Dictionary<string, List<int>>();
    public Dictionary<string, int> selectionInfo = new Dictionary<string, int>();

    public bool IsSkinUnlocked(int itemId, int skinIndex)
    {
        if (unlockInfo.ContainsKey(itemId.ToString()) && unlockInfo[itemId.ToString()].Contains(skinIndex))
        {
            return true;
        }
        return false;
    }

    public bool IsItemSkinned(int itemId)
    {
        return unlockInfo.ContainsKey(itemId.ToString());
    }

    /// <summary>
    /// Does nothing if the index is already unlocked, so no list holds duplicates. The first unlock
    /// creates the item's list, which also makes IsItemSkinned true.
    /// </summary>
    public void UnlockSkin(int itemId, int skinIndex)
    {
        if (!IsSkinUnlocked(itemId, skinIndex))
        {
            if (unlockInfo.ContainsKey(itemId.ToString()))
            {
                unlockInfo[itemId.ToString()].Add(skinIndex);
            }
            else
            {
                unlockInfo[itemId.ToString()] = new List<int> { skinIndex };
            }
        }
    }

    /// <summary>
    /// A request for a locked index is ignored and the previous selection is kept.
    /// </summary>
    public void SetSkinSelected(int itemId, int skinIndex)
    {
        if (IsSkinUnlocked(itemId, skinIndex))
        {
            selectionInfo[itemId.ToString()] = skinIndex;
        }
    }

    public int GetSkinSelected(int itemId)
    {
        if (selectionInfo.ContainsKey(itemId.ToString()))
        {
            return selectionInfo[itemId.ToString()];
        }
        // -1 means no selection has been recorded for the item.
        return -1;
    }

    /// <summary>
    /// Null input is returned as null; otherwise a new dictionary with the same entries is built.
    /// </summary>
    public static Dictionary<string, int> CreateCopyOfSelectionInfo(Dictionary<string, int> data)
    {
        if (data != null)
        {
            var result = new Dictionary<string, int>();
            foreach (var d in data)
            {
                result.Add(d.Key, d.Value);
            }
            return result;
        }
        return data;
    }
    
    /// <summary>
    /// The inner lists are copied too, so changing the copy's lists leaves the source untouched.
    /// </summary>
    public static Dictionary<string, List<int>> CreateCopyOfUnlockInfo(Dictionary<string, List<int>> data)
    {
        if (data != null)
        {
            var result = new Dictionary<string, List<int>>();
            foreach (var d in data)
            {
                var list = new List<int>();
                foreach (var v in d.Value)
                {
                    list.Add(v);
                }
                result.Add(d.Key, list);
            }
            return result;
        }
        return data;
    }
}
