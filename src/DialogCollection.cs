/*
 * Holds the dialog list as a ScriptableObject and, after Unity deserializes it, indexes each
 * dialog by its trimmed id. Lookups trim the requested id as well; an unknown id throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class DialogCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<Dialog> Dialogs = new List<Dialog>();

    [JsonIgnore]
    private Dictionary<string, Dialog> CacheDictionary = new Dictionary<string, Dialog>();

    public DialogCollection()
    {
    }

    public DialogCollection(List<Dialog> list)
    {
        Dialogs = list;

        OnAfterDeserialize();
    }

    /// <summary>
    /// Gets Dialog by id.
    /// </summary>
    public Dialog GetDialogById(string id)
    {
        id = id.Trim();
        return this.CacheDictionary[id.Trim()];
    }

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        foreach (Dialog dialog in Dialogs)
        {
            // A later dialog with the same trimmed id replaces the earlier one in the index.
            this.CacheDictionary[dialog.id.Trim()] = dialog;
        }
    }
}
