/*
 * Read-only row that shows an info argument's key as its label and its value as text; it has no
 * input, so nothing is written back.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;

public class CheatArgumentViewInfo : MonoBehaviour
{
    [SerializeField]
    private Text ArgumentLabel;

    [SerializeField]
    private Text ArgumentInfo;

    private CheatArgumentInfo _target;

    public void SetTarget(CheatArgumentInfo target)
    {
        _target = target;
        SetLabel(_target.Key);
        SetText(_target.Value);
    }

    public void SetText(string currentValue)
    {
        this.ArgumentInfo.text = currentValue;
    }

    public void SetLabel(string keyName)
    {
        this.ArgumentLabel.text = keyName;
    }
}
