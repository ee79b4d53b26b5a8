using System;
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
}
