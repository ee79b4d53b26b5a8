/*
 * Gathers the locators of one map item and decides where characters move and which spots they
 * hold. LocatorList comes from the inspector or, if left empty, from every child locator in Awake,
 * inactive ones included. Reservation calls fan out to each ReservableMapLocator in the list. Type
 * checks pick out sit, pre-sit, stand and walk locators. LocatorData is a separate pair of area id
 * and locator name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class LocatorData
{
    public int AreaId;
    public string Name;

    public LocatorData(int areaId, string name)
    {
        AreaId = areaId;
        Name = name;
    }
}

/// <summary>
/// Object that contains the loctors for the items
/// </summary>
public class MapLocatorGroupComponent : MonoBehaviour
{
    public List<MapLocator> LocatorList;

    public ItemVisualBase ItemVisual;

    private void Awake()
    {
        if(LocatorList.Count == 0)
        {
            MapLocator[] lt = gameObject.GetComponentsInChildren<MapLocator>(true);
            LocatorList = new List<MapLocator>(lt);
        }
    }

    public void SetVisible(bool visible)
    {
        if (LocatorList == null)
            return;
        foreach (var locator in LocatorList)
        {
            if (visible)
                locator.Show();
            else
                locator.Hide();
        }
    }

    public bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }

    public void ReserveAll(CharacterControl c)
    {
        // A locator that is already held logs an error and keeps its previous owner, while the
        // free ones go to this character.
        LocatorList
            .FindAll((l) => l is ReservableMapLocator)
            .ForEach((l) => (l as ReservableMapLocator).Reserve(c));
    }

    public void RelaseAll(CharacterControl c)
    {
        LocatorList
            .FindAll((l) => l is ReservableMapLocator)
            .ForEach((l) => (l as ReservableMapLocator).Relase(c));
    }

    public bool HasSitLocator()
    {
        return LocatorList.Any(l => l is ItemSitMapLocator);
    }

    public bool HasStandLocator()
    {
        return LocatorList.Any(l => l is ItemStandMapLocator);
    }

    public bool HasWalkLocator()
    {
        return LocatorList.Any(l => l is IdleWalkMapLocator);
    }

    public ItemSitMapLocator GetSitLocator()
    {
        return LocatorList.Find(l => l is ItemSitMapLocator) as ItemSitMapLocator;
    }

    public ItemPreSitMapLocator GetPreSitLocator()
    {
        return LocatorList.Find(l => l is ItemPreSitMapLocator) as ItemPreSitMapLocator;
    }

    /// <summary>
    /// Priority is sit, then stand, then walk. A group with a sit locator returns one of its
    /// pre-sit locators, picked by GetRandomElement, not the seat. Example: one sit, two pre-sit
    /// and one stand locator give one of the two pre-sit transforms. A group with none of these
    /// logs an error and returns null.
    /// </summary>
    public Transform GetMoveLocation()
    {
        if (HasSitLocator())
        {
            return LocatorList.FindAll(l => l is ItemPreSitMapLocator).GetRandomElement().transform;
        }
        else if (HasStandLocator())
        {
            return LocatorList.FindAll(l => l is ItemStandMapLocator).GetRandomElement().transform;
        }
        else if (HasWalkLocator())
        {
            return LocatorList.FindAll(l => l is IdleWalkMapLocator).GetRandomElement().transform;
        }

        Debug.LogError("No locator found for: " + transform.GetHierarchyPath());

        return null;
    }

    public bool IsReserved()
    {
        // True as soon as any reservable locator is held; plain locators are ignored.
        foreach (var mapLocator in LocatorList)
        {
            if (mapLocator is ReservableMapLocator && (mapLocator as ReservableMapLocator).IsReserved())
                return true;
        }

        return false;
    }
}
