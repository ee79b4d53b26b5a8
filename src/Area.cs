/*
 * Registers the area with SeatingManager.Instance on Awake, but only when ExtendedQuestManager's
 * CompletedAreas contains its AreaId, so locked areas never take part in seating.
 */
using com.calnero.managers;
using UnityEngine;
using FluxCore;

public class Area : MonoBehaviour
{
    public int AreaId;
    public System.Collections.Generic.List<Table> Tables;

    private bool _isUnlocked;
    void Awake()
    {
        _isUnlocked = SingletonComponent<ExtendedQuestManager>.Instance.CompletedAreas.Contains(AreaId);
        if(_isUnlocked)
        {
            SeatingManager.Instance.AddArea(AreaId, this);
        }
    }
}
