/*
 * Dropdown row bound to a CheatArgumentDropdown. SetTarget shows the key and options and selects
 * the default index. Each later change stores the chosen index in the argument's Selected field.
 * GetDropdownArgument then reads that choice back through GetSelected.
 */
using System.Collections.Generic;
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;

public class CheatArgumentViewDropdown : MonoBehaviour
{
    [SerializeField]
    private Text ArgumentLabel;

    [SerializeField]
    private Dropdown ArgumentDropdown;

    private CheatArgumentDropdown _targetData;

    protected void Start()
    {
        ArgumentDropdown.onValueChanged.AddListener(DropdownValueChanged);
    }

    private void DropdownValueChanged(int newIndex)
    {
        // Changes made before SetTarget are ignored.
        if (_targetData != null)
        {
            // Reads the dropdown's value rather than newIndex; both hold the newly chosen index.
            _targetData.Selected = ArgumentDropdown.value;
        }
    }

    public void SetLabel(string keyName)
    {
        this.ArgumentLabel.text = keyName;
    }

    public void SetTarget(CheatArgumentDropdown target)
    {
        _targetData = target;
        SetLabel(_targetData.Key);
        SetOptions(_targetData.Options, _targetData.Default);
    }

    private void SetOptions(List<string> options, int defaultValue = 0)
    {
        ArgumentDropdown.ClearOptions();
        ArgumentDropdown.AddOptions(options);
        ArgumentDropdown.RefreshShownValue();
        // Assigning value may fire onValueChanged, which then stores the default into Selected if
        // the listener is already registered.
        ArgumentDropdown.value = defaultValue;
    }

}
