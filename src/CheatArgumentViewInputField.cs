/*
 * Base row for text arguments: Start registers OnTextChanged on the input field's end-edit event.
 * Subclasses override that method to parse the text into their own argument type.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheatArgumentViewInputField : MonoBehaviour
{
    [SerializeField]
    private Text ArgumentLabel;

    [SerializeField]
    private InputField InputField;

    #region Unity Overrides
    protected void Start()
    {
        // onEndEdit fires when editing finishes rather than on each keystroke, so arguments update
        // only once the text is committed.
        this.InputField.onEndEdit.AddListener(OnTextChanged);
    }
    #endregion

    #region
    /// <summary>
    /// Empty here, so a plain input row stores nothing.
    /// </summary>
    protected virtual void OnTextChanged(string newValue)
    {
    }
    #endregion

    #region API
    public string GetText()
    {
        return this.InputField.text;
    }

    public void SetText(string currentValue)
    {
        this.InputField.text = currentValue;
    }

    public void SetLabel(string keyName)
    {
        this.ArgumentLabel.text = keyName;
    }
    #endregion
}
