/*
 * Builds a DOTween sequence that moves a transform to endValue. Y and Z tween linearly, while X
 * bounces out by jumpPower and back in a yoyo loop. An update callback adds an OutQuad-eased
 * sideways shift on X that grows with the sequence's progress.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public static class DOTweenExtansions
{
	public static Sequence DOJumpVertical(
		this Transform target, 
		Vector3 endValue, 
		float jumpPower, 
		int numJumps, 
		float duration, 
		bool isRelative = false, 
		bool snapping = false)
	{
		// Zero or negative jump counts become one, so the X tween always loops at least twice (out
		// and back).
		if (numJumps < 1) numJumps = 1;
		float startPosX = target.position.x;
		// offsetX is resolved on the first update, not here. For example, with isRelative false,
		// endValue.x 5 and a start x of 2, the offset is 3.
		float offsetX = -1;
		bool offsetXSet = false;
		Sequence s = DOTween.Sequence();
		s.Append(DOTween.To(() => target.position, x => target.position = x, new Vector3(0, endValue.y, 0), duration).SetOptions(AxisConstraint.Y, snapping).SetEase(Ease.Linear))
			.Join(DOTween.To(() => target.position, x => target.position = x, new Vector3(0, 0, endValue.z), duration).SetOptions(AxisConstraint.Z, snapping).SetEase(Ease.Linear))
			.Join(DOTween.To(() => target.position, x => target.position = x, new Vector3(jumpPower, 0, 0), duration / (numJumps * 2)).SetOptions(AxisConstraint.X, snapping)
				.SetEase(Ease.OutQuad).SetRelative().SetLoops(numJumps * 2, LoopType.Yoyo))
			.SetTarget(target).SetEase(DOTween.defaultEaseType)
			.OnUpdate(delegate 
			{
				if (!offsetXSet) {
					offsetXSet = true;
					offsetX = isRelative ? endValue.x : endValue.x - startPosX;
				}
				Vector3 pos = target.position;
				pos.x += DOVirtual.EasedValue(0, offsetX, s.ElapsedDirectionalPercentage(), Ease.OutQuad);
				target.position = pos;
			});
		return s;
	}
}
