/*
 * Asset that keeps the food list and, after each Unity deserialization, rebuilds an Id-keyed
 * dictionary for lookups.
 */
using System.Collections.Generic;
using com.calnero.xml;
using UnityEngine;
using Newtonsoft.Json;

public class FoodInfoCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public  List<FoodInfo> Foods = new List<FoodInfo>();

    [JsonIgnore] public Dictionary<string, FoodInfo> FoodDic = new Dictionary<string, FoodInfo>();


    public void OnAfterDeserialize()
    {
        foreach (FoodInfo info in Foods)
        {
            // Indexer assignment means a repeated Id keeps the later entry instead of throwing.
            FoodDic[info.Id] = info;
        }
    }

    public void OnBeforeSerialize()
    {
    }
}
