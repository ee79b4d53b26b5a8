/*
 * Toggle row that shows a bool cheat argument and writes each toggle change back into it.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;

public class CheatArgumentViewBool : MonoBehaviour
{
    [SerializeField]
    private Text ArgumentLabel;

    [SerializeField]
    private Toggle ArgumentToggle;

    private CheatArgumentBool _target;

    private void Start()
    {
        ArgumentToggle.onValueChanged.AddListener(OnToggleChanged);
    }

    private void OnToggleChanged(bool value)
    {
        // Ignores toggles made before SetTarget has bound an argument.
        if (_target == null)
        {
            return;
        }
        _target.Value = value;
    }

    public void SetTarget(CheatArgumentBool target)
    {
        _target = target;
        this.ArgumentLabel.text = _target.Key;
        // If the listener is already registered, this assignment writes the same value straight
        // back.
        this.ArgumentToggle.isOn = _target.Value;
    }
}
