using System;
using System.Collections;
using System.Linq;
using com.calnero.puzzlecafe;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CSELocatorSelectionController : MonoBehaviour
{
    /// <summary>
    /// Invoked with the newly chosen area when the area selection changes.
    /// </summary>
    public System.Action<AreaData> OnAreaChangedAction;

    [Inject]
    private AreaDataManager areaDataManager;

    [Inject]
    private LocatorLoader locatorLoader;

    public Dropdown areaDropdown;
    public Dropdown locatorTypeDropdown;
    public Dropdown locatorDropdown;

    /// <summary>
    /// Once the areas are known, the area dropdown lists them and the type dropdown the locator
    /// group types; the locator dropdown lists the chosen area's locators, once they are loaded.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitUntil(areaDataManager.IsReady);
        areaDropdown.AddOptions(areaDataManager.GetAreaList().Select(a => a.name).ToList());
        locatorTypeDropdown.AddOptions(Enum.GetNames(typeof(LocatorTypeDefinitions.LocatorGroupTypes)).ToList());
        areaDropdown.onValueChanged.AddListener(OnAreaChanged);
        yield return new WaitUntil(() => locatorLoader.GetLocatorGroup(SelectedArea()) != null);
        FillLocators();
    }

    private AreaData SelectedArea()
    {
        return areaDataManager.GetAreaList()[areaDropdown.value];
    }

    private void OnAreaChanged(int index)
    {
        FillLocators();
        if (OnAreaChangedAction != null)
        {
            OnAreaChangedAction(SelectedArea());
        }
    }

    private void FillLocators()
    {
        locatorDropdown.ClearOptions();
        locatorDropdown.AddOptions(locatorLoader.GetLocators(SelectedArea().id).Select(l => l.name).ToList());
    }
}
