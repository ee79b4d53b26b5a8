/*
 * Displays an integer score and can count up to a new total with a DOTween tween. The text is
 * rewritten on every update and again at completion.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ScoreText : MonoBehaviour
{
    [SerializeField] private Text Text;
    [SerializeField] private float Duration = 1.5f;

    private int _value;
    private Tweener _activeTween;

    private void OnValidate()
    {
        Text = GetComponent<Text>();
    }

    public void SetValue(int value)
    {
        _value = value;
        Text.text = _value + "";
    }

    public void AddValue(int value, bool playAnimation = true)
    {
        // Any running tween is finished first so that _value holds its final target. Rapid calls
        // then add up. For example, if _value is 100 with a tween to 150 in flight, AddValue(50)
        // jumps to 150 and then tweens to 200.
        if (_activeTween != null && _activeTween.IsComplete() == false)
        {
            _activeTween.Complete(true);
        }
        
        // Without animation the duration is zero, so the value and the text jump straight to the
        // new total.
        float duration = playAnimation ? Duration : 0f;
        _activeTween = DOTween.To(() => _value, v => { _value = v; }, _value + value, duration)
            .OnUpdate(() =>
            {
                Text.text = _value + "";
            })
            .SetEase(Ease.OutQuad)
            .OnComplete(() =>
            {
                Text.text = _value + "";
            });
    }

    [ContextMenu("AddValue")]
    private void DebugAddValue()
    {
        AddValue(+3000);
    }
}
