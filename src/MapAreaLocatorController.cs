/*
 * Indexes one area's locator hierarchy on Awake and serves the indexes to lookups. Groups are
 * indexed first, by group type, then cutscene locators by name. Both public dictionaries are
 * filled once there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class MapAreaLocatorController : MonoBehaviour
{
    public Dictionary<LocatorTypeDefinitions.LocatorGroupTypes, List<MapLocatorGroupComponent>>
        mapLocatorGroupDict =
            new Dictionary<LocatorTypeDefinitions.LocatorGroupTypes, List<MapLocatorGroupComponent>>();

    public Dictionary<string, MapLocator> locators = new Dictionary<string, MapLocator>();

    void Awake()
    {
        IndexLocatorGroups();
        IndexLocators();
    }

    void IndexLocatorGroups()
    {
        // Every enum value, None included, gets a key. A value with no descendant of that name
        // maps to an empty list. Inactive group components are skipped because includeInactive is
        // not passed.
        foreach (var groupType in System.Enum.GetValues(typeof(LocatorTypeDefinitions.LocatorGroupTypes)))
        {
            var groupList = new List<MapLocatorGroupComponent>();
            var locatorGroup = gameObject.transform.FindDeepChild(groupType.ToString());
            if (locatorGroup != null)
            {
                groupList.AddRange(locatorGroup.GetComponentsInChildren<MapLocatorGroupComponent>());
            }
            mapLocatorGroupDict.Add((LocatorTypeDefinitions.LocatorGroupTypes) groupType, groupList);
        }
    }

    void IndexLocators()
    {
        // Transform.Find checks direct children only, so CutsceneLocators must sit right under
        // this object. Inactive locators are included and keyed by GameObject name, so a repeated
        // name makes Dictionary.Add throw.
        var locators_PerArea = transform.Find("CutsceneLocators")
            .GetComponentsInChildren<MapLocator>(true);

        foreach (var locator in locators_PerArea)
        {
            locators.Add(locator.name, locator);
        }
    }

    public List<MapLocatorGroupComponent> GetLocatorGroupList(LocatorTypeDefinitions.LocatorGroupTypes type)
    {
        if (mapLocatorGroupDict.ContainsKey(type))
        {
            return mapLocatorGroupDict[type];
        }
        else
        {
            return new List<MapLocatorGroupComponent>();
        }
    }

    public MapLocator GetLocator(string locatorName)
    {
        // The indexer throws KeyNotFoundException for a name that was not indexed.
        var locator = locators[locatorName];
        return locator;
    }

    public List<MapLocator> GetLocators()
    {
        return locators.Values.ToList();
    }
}

public class LocatorTypeDefinitions
{
    public enum LocatorGroupTypes
    {
        None = -1,
        AIMegWalkLocators,
        AIBrunoWalkLocators,
        AISpawnLocators
    }
}
