/*
 * Overlay for a food unlock. Init sets the food sprite, the target tile and the completion
 * callback. OnAnimationStep moves the polaroid to the target over FloatAnimationTime.
 * OnAnimationEnd runs the callback and destroys the overlay.
 */
using System;
using DG.Tweening;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using com.calnero.xml;

public class FoodUnlockAnimation : MonoBehaviour
{
	[SerializeField] private AnimationClip AnimationClip;
	[SerializeField] private Image FoodImage;
	[SerializeField] private RectTransform Poloraid;
	[SerializeField] private float FloatAnimationTime;
	private FoodInfo _data;
	private Action _onComplete;
	private RectTransform _target;

	public void Init(FoodInfo data, RectTransform target, Action onComplete)
	{
		_target = target;
		_data = data;
		_onComplete = onComplete;
		FoodImage.sprite = SingletonComponent<FoodManager>.Instance.GetSpriteOfFood(data);
	}

	public void OnAnimationStep()
	{
		Poloraid.DOMove(_target.position, FloatAnimationTime);
	}

	public void OnAnimationEnd()
	{
		// Init must have run first, or _onComplete is null. The callback runs before Destroy;
		// CookbookItem uses it to resume its animator.
		_onComplete();
		Destroy(this.gameObject);
	}
}
