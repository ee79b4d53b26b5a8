/*
 * Asset holding the character list, rebuilding an Id-keyed lookup after Unity deserializes it.
 * Json.NET skips the lookup and Unity does not serialize it. With duplicate Ids, the last entry
 * wins.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Serialization;

public class CharacterInfoCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<CharacterInfo> Characters = new List<CharacterInfo>();
    [JsonIgnore]
    public Dictionary<string, CharacterInfo> CharacterDic = new Dictionary<string, CharacterInfo>();

    public void OnAfterDeserialize()
    {
        foreach (var info in Characters)
        {
            CharacterDic[info.Id] = info;
        }
    }

    public void OnBeforeSerialize()
    {
    }
}
