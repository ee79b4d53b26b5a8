/*
 * Colours a toggle's label with OnColor when the toggle is on and with OffColor when it is off.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleTextColorChanger : MonoBehaviour
{
    [SerializeField] private Toggle Toggle;
    [SerializeField] private Text TargetText;
    [SerializeField] private Color OnColor = new Color(142/255f, 60/255f, 14/255f);
    [SerializeField] private Color OffColor = Color.white;

    void OnValidate()
    {
        // Only empty references are filled, so references assigned by hand in the inspector are
        // kept.
        if (Toggle == null)
        {
            Toggle = GetComponent<Toggle>();
        }
        if (TargetText == null)
        {
            TargetText = GetComponentInChildren<Text>();
        }
    }
    
    void Start()
    {
        Toggle.onValueChanged.AddListener(OnValueChange);
        // The listener fires only on changes, so the colour is applied once here to match the
        // starting state.
        OnValueChange(Toggle.isOn);
    }

    void OnValueChange(bool value)
    {
        TargetText.color = value ? OnColor : OffColor; 
    }
}
