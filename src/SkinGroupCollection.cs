/*
 * ScriptableObject asset that holds every skin group. GetSkinGroup returns the first group with
 * the item id, or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinGroupCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<SkinGroup> skinGroups = new List<SkinGroup>();

    public SkinGroup GetSkinGroup(int itemId)
    {
        return skinGroups.Find((skinGroup => skinGroup.itemId == itemId));
    }

    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
    }
}
