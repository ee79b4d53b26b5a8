/*
 * Floats a Text up by yShift world units while fading it to transparent over the same duration.
 * The object is destroyed when the move finishes. SetTween only takes effect when called before
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FluxCore;

public class TextTweenComponent : MonoBehaviour
{
	private string text = "tween";
	private int yShift = 100;
	private float duration = .5f;
	private void Start()
	{
		var tc = GetComponent<Text>();
		tc.text = text;
		var rt = transform.GetComponent<RectTransform>();
		rt.DOMoveY(rt.position.y + yShift, this.duration).OnComplete(() =>
		{
			Destroy(this.gameObject);
		});
		var c = tc.color;
		c.a = 0;
		tc.DOColor(c, this.duration);
	}

	public void SetTween(string text, int yShift, float duration)
	{
		this.text = text;
		this.yShift = yShift;
		this.duration = duration;
	}
}
