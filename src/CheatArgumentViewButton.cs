/*
 * Button row whose label and click action come from a button argument.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CheatArgumentViewButton : MonoBehaviour
{
    [SerializeField]
    private Text ArgumentLabel;

    [SerializeField]
    private Button ArgumentButton;

    public void SetLabel(string keyName)
    {
        // Drops the text up to the first underscore and rejoins the rest, so "button_Force Open"
        // shows "Force Open".
        this.ArgumentLabel.text = string.Join("_", keyName.Split('_').Skip(1).ToArray());
    }

    public void SetButtonCallback(Action callback)
    {
        // A null callback leaves the button with no listener.
        if (callback != null)
        {
            this.ArgumentButton.onClick.AddListener(() => callback());
        }
    }
}
