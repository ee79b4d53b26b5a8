/*
 * Asset holding the popup prefabs and the background blocker prefab; on load it indexes the
 * prefabs by object name for PopupManager's lookups.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

public class PopupPrefabsCollection : ScriptableObject
{
    [SerializeField]
    [ReadOnly]
    private List<BasePopup> PopupPrefabs;

    private Dictionary<string, BasePopup> _cacheDictionary = new Dictionary<string, BasePopup>();

    [SerializeField]
    private BackgroundBlocker BackgroundBlocker;
    
    [Button("Refresh")]
    private void OnValidate()
    {
    }

    public List<BasePopup> GetPopupPrefabs()
    {
        return PopupPrefabs;
    }

    public BasePopup GetPopupPrefab(string name)
    {
        // Throws KeyNotFoundException for a name with no prefab in the list.
        var popupPrefab = this._cacheDictionary[name];

        return popupPrefab;
    } 

    public BackgroundBlocker GetBackgroundBlockerPrefab()
    {
        return this.BackgroundBlocker;
    }

    private void OnEnable()
    {          
        // Dictionary.Add throws if two prefabs share a name.
        PopupPrefabs.ForEach(p => 
            this._cacheDictionary.Add(p.name, p));
    }
}
