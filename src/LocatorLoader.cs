/*
 * Instantiates each area's locator prefab and keeps its MapAreaLocatorController keyed by the
 * area's template name. LoadLocators must run for an area before any query about it. The id-based
 * queries resolve the area through the injected AreaDataManager and then look it up by template
 * name.
 */
using System.Collections.Generic;
using Zenject;
using Object = UnityEngine.Object;

public class LocatorLoader
{
    public const string postFix = "_Locators";

    [Inject]
    private AreaDataManager areaDataManager;

    private Dictionary<string, MapAreaLocatorController> mapLocatorGroupDict =
        new Dictionary<string, MapAreaLocatorController>();

    /// <summary>
    /// Does nothing when the area has no locator prefab. Loading the same template again replaces
    /// the stored controller.
    /// </summary>
    public void LoadLocators(AreaData area)
    {
        var prefabName = area.templateName + postFix;
        var locatorPrefab = area.GetLocator();
        if (locatorPrefab == null)
            return;
        var locators = Object.Instantiate(locatorPrefab);
        locators.name = prefabName;
        mapLocatorGroupDict[area.templateName] = locators.GetComponent<MapAreaLocatorController>();
    }

    public MapAreaLocatorController GetLocatorGroup(AreaData area)
    {
        if (mapLocatorGroupDict != null && mapLocatorGroupDict.ContainsKey(area.templateName))
            return mapLocatorGroupDict[area.templateName];
        return null;
    }

    public List<MapLocatorGroupComponent> GetLocatorGroupList(int areaId, LocatorTypeDefinitions.LocatorGroupTypes type)
    {
        var area = areaDataManager.GetAreaById(areaId);
        var locatorGroup = GetLocatorGroup(area);

        // An area that was never loaded yields an empty list, not null.
        if (locatorGroup != null)
            return locatorGroup.GetLocatorGroupList(type);
        return new List<MapLocatorGroupComponent>();
    }

    public MapLocator GetLocator(int areaId, string locatorName)
    {
        var area = areaDataManager.GetAreaById(areaId);
        var allLocators = GetLocatorGroup(area);
        // The area must be loaded, because GetLocatorGroup returns null otherwise. An unknown name
        // fails inside the controller's dictionary lookup.
        var locator = allLocators.GetLocator(locatorName);

        return locator;
    }

    public List<MapLocator> GetLocators(int areaId)
    {
        var area = areaDataManager.GetAreaById(areaId);
        var locatorGroup = GetLocatorGroup(area);

        if (locatorGroup != null)
            return locatorGroup.GetLocators();
        UnityEngine.Debug.LogError("Cannot find MapAreaLocatorController for area:" + areaId);
        return new List<MapLocator>();
    }
}
