/*
 * Input field row for a float argument that parses the committed text back into the argument.
 */
using com.calnero.managers.cheatManager;

public class CheatArgumentViewFloat : CheatArgumentViewInputField
{
    private CheatArgumentFloat _target;

    public void SetTarget(CheatArgumentFloat target)
    {
        _target = target;
        SetLabel(_target.Key);
        // Value is nullable, so a null value shows as empty text.
        SetText(_target.Value.ToString());
    }

    protected override void OnTextChanged(string newValue)
    {
        if (_target == null)
        {
            return;
        }

        // Text that does not parse stores null: "1.5" stores 1.5, while "abc" stores null.
        float? num = null;
        float converted;
        if (float.TryParse(newValue, out converted))
        {
            num = converted;
        }

        _target.Value = num;
    }
}
