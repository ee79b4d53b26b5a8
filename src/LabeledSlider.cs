/*
 * Shows a Slider's value in a Text and lets other code subscribe to its changes. The first label
 * uses current-culture formatting, and later updates use invariant culture.
 */
using System.Globalization;
using Match3;
using UnityEngine;
using UnityEngine.UI;

public class LabeledSlider : MonoBehaviour
{
    public Slider Slider;
    public Text Value;
	
    void Start()
    {
        Value.text = Slider.value.ToString();
        Slider.onValueChanged.AddListener(v => Value.text = v.ToString(CultureInfo.InvariantCulture));
    }

    public void AddListener(UnityEngine.Events.UnityAction<float> listener)
    {
        Slider.onValueChanged.AddListener(listener);
    }
}
