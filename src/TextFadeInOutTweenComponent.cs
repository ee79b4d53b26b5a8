/*
 * Fades a Text in and then out, then runs an optional callback and destroys its object. SetTween
 * must be called before Start to change the defaults.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FluxCore;

public class TextFadeInOutTweenComponent : MonoBehaviour
{
	private System.Action callback;
	private string text = "tween";
	private float duration = 2;
	private void Start()
	{
		var tc = GetComponent<Text>();
		tc.text = text;
		// The colour the label already has, including its alpha, is the fade-in target. Each half
		// of the tween takes duration/2, which is 1 s each with the default of 2.
		var targetColor = new Color(tc.color.r, tc.color.g, tc.color.b, tc.color.a);
		tc.color = new Color(tc.color.r, tc.color.g, tc.color.b, 0);
		tc.DOColor(targetColor, duration/2).OnComplete(() =>
		{
			targetColor = new Color(tc.color.r, tc.color.g, tc.color.b, 0);
			tc.DOColor(targetColor, duration/2).OnComplete(() =>
			{
				callback?.Invoke();
				Destroy(gameObject);
			});
		});
	}

	public void SetTween(string text, float duration, System.Action callback)
	{
		this.text = text;
		this.duration = duration;
		this.callback = callback;
	}
}
