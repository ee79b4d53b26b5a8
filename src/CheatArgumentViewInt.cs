/*
 * Input field row for an int argument; committed text is parsed and stored, and text that does not
 * parse stores null.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;

public class CheatArgumentViewInt : CheatArgumentViewInputField
{
    private CheatArgumentInt _target;

    public void SetTarget(CheatArgumentInt target)
    {
        _target = target;
        SetLabel(_target.Key);
        SetText(_target.Value.ToString());
    }

    protected override void OnTextChanged(string newValue)
    {
        if (_target == null)
        {
            return;
        }

        // "42" stores 42, while "4.2" or empty text stores null.
        int? num = null;
        int converted;
        if (int.TryParse(newValue, out converted))
        {
            num = converted;
        }

        _target.Value = num;
    }
}
