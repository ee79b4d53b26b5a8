/*
 * Shows progress through a multi-step quest as a segmented slider with an "n/max" label. Init sets
 * the maximum, draws one divider between each pair of segments and shows the starting value.
 * IncreaseValue then adds one step, updates the label at once and animates the bar before the
 * visual state refreshes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class TaskItemSlider : MonoBehaviour
{
    [SerializeField] private Sprite FillSpriteLeft;
    [SerializeField] private Sprite FillSpriteCenter;
    [SerializeField] private Slider Slider;
    [SerializeField] private Image Fill;
    [SerializeField] private Image DividerTemplate;
    [SerializeField] private Text RatioText;

    private int _maxValue;
    private int _value;


    public void Init(int value, int maxValue)
    {
        _maxValue = maxValue;
        _value = value;
        SetDividers();
        SetVisualState();
    }

    /// <summary>
    /// Unlike Init, this keeps the existing dividers and maximum.
    /// </summary>
    public void SetValue(int value)
    {
        _value = value;
        SetVisualState();
    }

    public void IncreaseValue()
    {
        // The label changes now, but the sprite check waits until the 0.3 s slider tween ends.
        ++_value;
        
        RatioText.text = string.Format("{0}/{1}", _value, _maxValue);
        Slider.DOValue(_value, 0.3f).OnComplete(() =>
        {
            SetVisualState();
        });
    }

    private void SetDividers()
    {
        Slider.maxValue = _maxValue;

        // Dividers are spaced evenly over the parent's width. A width of 300 with a maximum of 3
        // gives dividers at x = 100 and 200 from the parent's origin. A maximum of 1 or less draws
        // none.
        float allBarArea = (DividerTemplate.transform.parent as RectTransform).rect.width;
        float eachArea = allBarArea / _maxValue;

        for (int i = 0; i < _maxValue - 1; i++)
        {
            Image divider = Instantiate(DividerTemplate, DividerTemplate.transform.parent, false);
            divider.rectTransform.localPosition = new Vector3((i+1) * eachArea, 0, 0);
            divider.gameObject.SetActive(true);
        }
    }

    private void SetVisualState()
    {
        // The fill switches to the center sprite only when the value reaches the maximum.
        if (_maxValue == _value)
        {
            Fill.sprite = FillSpriteCenter;
            
        }
        Slider.value = _value;
        RatioText.text = string.Format("{0}/{1}", _value, _maxValue);
    }
    
    #region TEST
    /// <summary>
    /// Editor context-menu checks that start from a partial value and add one step every 3 seconds.
    /// </summary>
    [ContextMenu("Test3")]
    private void Test3()
    {
        CancelInvoke();
        Init(1, 3);
        InvokeRepeating("IncreaseValue", 3, 3);
    }
    
    [ContextMenu("Test2")]
    private void Test2()
    {
        CancelInvoke();
        Init(0, 2);
        InvokeRepeating("IncreaseValue", 3, 3);
    }
    #endregion
}
