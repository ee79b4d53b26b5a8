/*
 * Holds a color and passes AnimationCompleteEvent, which is also reachable from the inspector
 * context menu, on to helper.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class SpriteItemVisualAnimationComponent : MonoBehaviour {
	
	public Color color;
	public SpriteItemVisualAnimationHelper helper;

	[ContextMenu("AnimationCompleteEvent")]
	private void AnimationCompleteEvent() {
		helper.AnimationCompleteEvent();
	}	

}
