// Stand-in for SerializableDictionary (Unity asset): a Dictionary kept in key and value lists for
// Unity's serializer
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField] private List<TKey> keys = new List<TKey>();
    [SerializeField] private List<TValue> values = new List<TValue>();

    public void OnBeforeSerialize()
    {
        keys = new List<TKey>(Keys);
        values = new List<TValue>(Values);
    }

    /// <summary>
    /// Rebuilds the dictionary from the lists; a null or repeated key is skipped.
    /// </summary>
    public void OnAfterDeserialize()
    {
        Clear();
        if (keys == null || values == null) return;
        for (int i = 0; i < Math.Min(keys.Count, values.Count); i++)
            if (keys[i] != null && !ContainsKey(keys[i])) Add(keys[i], values[i]);
    }
}
