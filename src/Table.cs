/*
 * Tracks a table's occupancy and free seats through the locator groups of its ChairGroup. Only
 * locator groups active in the hierarchy count, and one reserved group marks the whole table as
 * reserved. Sitting and standing keep a customer count and a start time, which CanStand compares
 * with the duration set by SetSitDuration.
 */
using System.Linq;
using UnityEngine;

public class Table : MonoBehaviour
{
    [SerializeField]
    public ChairGroup ChairGroup;

    private float _sitDuration;
    private float _sitTime;
    private int _customerCount;

    public void OnSit()
    {
        // Only the first customer starts the timer, so later arrivals do not extend the stay.
        if(_customerCount == 0)
        {
            _sitTime = Time.timeSinceLevelLoad;
        }
        _customerCount++;
    }
    public void OnStand()
    {
        _customerCount--;
        if(_customerCount == 0)
        {
            _sitTime = -1f;
        }
    }

    public void SetSitDuration(float sitDuration)
    {
        _sitDuration = sitDuration;
    }

    public bool IsReserved()
    {
        return ChairGroup.LocatorGroups.Any(locatorGroup => locatorGroup.IsReserved() && locatorGroup.gameObject.activeInHierarchy);
    }
    public int GetSuitableChairCount()
    {
        return ChairGroup.LocatorGroups.Where(c => !c.IsReserved() && c.gameObject.activeInHierarchy).Count();
    }

    public MapLocatorGroupComponent GetSuitableLocator()
    {
        return ChairGroup.LocatorGroups.FindAll(c => !c.IsReserved() && c.gameObject.activeInHierarchy).GetRandomElement();
    }

    public bool CanStand()
    {
        // Example: a first sit at 10s with a duration of 30 lets customers stand once more than
        // 40s have passed.
        if(Time.timeSinceLevelLoad - _sitTime > _sitDuration)
        {
            return true;
        }
        return false;
    }
}
