/*
 * Input field row for a string argument; committed text is stored unchanged, empty text included.
 */
using com.calnero.managers.cheatManager;

public class CheatArgumentViewString : CheatArgumentViewInputField
{
    private CheatArgumentString _target;

    public void SetTarget(CheatArgumentString target)
    {
        _target = target;
        SetLabel(_target.Key);
        SetText(_target.Value);
    }

    protected override void OnTextChanged(string newValue)
    {
        if (_target == null)
        {
            return;
        }

        _target.Value = newValue;
    }
}
