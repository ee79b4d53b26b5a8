/*
 * Static helpers for item visuals: a short press bounce, and name tests that exclude floors,
 * walls, dirt and stairs.
 */
using DG.Tweening;
using UnityEngine;

public static class ItemInteractionVisualHelper {

	/// <summary>
	/// If OnAnimationPrepare returns true, nothing plays. Otherwise a 0.98 Y squash and a 0.08 lift
	/// above OriginalPosition, each 0.1 s out and 0.1 s back, run joined in parallel, and
	/// OnAnimationComplete fires after 0.2 s.
	/// </summary>
	public static void OnPress(ItemVisualBase item) {
		if (item.OnAnimationPrepare()) {
			return;
		}

		Sequence sequenceAnimH = DOTween.Sequence();
		sequenceAnimH
			.Append(item.InteractionGameObject.transform.DOScaleY(0.98f, 0.1f))
			.Append(item.InteractionGameObject.transform.DOScaleY(1, 0.1f));

		Sequence sequenceAnim = DOTween.Sequence();
		sequenceAnim
			.Append(item.InteractionGameObject.transform.DOMoveY(item.OriginalPosition.y + 0.08f, 0.1f))
			.Append(item.InteractionGameObject.transform.DOMoveY(item.OriginalPosition.y, 0.1f));

		DOTween.Sequence()
			.Join(sequenceAnimH)
			.Join(sequenceAnim)
			.OnComplete(item.OnAnimationComplete);
	}

	public static void EnterSkinSelectionMode(ItemVisualBase item) {
	}

	public static void ExitSkinSelectionMode(ItemVisualBase item) {
	}

	public static bool IsInteractable(string name) {
		// NewFloor is excluded unless the name also holds NewFloorLamp: NewFloorLamp2 is
		// interactable, NewFloor2 is not.
		if (name.Contains("RoomFloor") || (name.Contains("NewFloor") && !name.Contains("NewFloorLamp")) || name.Contains("Wallpaper")
			|| name.Contains("WallRight") || name.Contains("WallLeft") || name.Contains("Dirt") || name.Contains("Stair")
			|| name.Contains("KitchenFloor")) {
			return false;
		}

		return true;
	}

	public static bool IsAnimatable(string name) {
		if (name.Contains("RoomFloor") || (name.Contains("NewFloor") && !name.Contains("NewFloorLamp")) || name.Contains("Wallpaper")
		    || name.Contains("WallRight") || name.Contains("WallLeft") || name.Contains("Dirt") || name.Contains("Stair")
		    || name.Contains("KitchenFloor")) {
			return false;
		}

		return true;
	}

}
