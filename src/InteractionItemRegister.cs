/*
 * Groups item visuals under one touch target for ItemInteractionManager. The manager asks it which
 * visual owns a hit collider, then calls its public delegates with that visual.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InteractionItemRegister : MonoBehaviour {
	
	public Action<ItemVisualBase> OnPressed;
	public Action<ItemVisualBase> OnHoldStart;
	public Action<ItemVisualBase> OnHoldEnd;
	public Action<ItemVisualBase> OnHoldAborted;
	public Action<ItemVisualBase> OnHold;
	public Action<ItemVisualBase> OnFocusLost;
	public Action<ItemVisualBase> OnPressedDown;

	public ItemVisualBase lastActiveVisual;
	public MapItemVisualController mainController;
	private List<ItemVisualBase> itemList = new List<ItemVisualBase>();

	public void AddItem(ItemVisualBase item) {
		if (itemList.Contains(item) == false) {
			itemList.Add(item);
		}
	}
	
	/// <summary>
	/// The parameter hides the field, so the loop reads the argument while AddItem still dedupes
	/// into the field.
	/// </summary>
	public void AddItems(List<ItemVisualBase> itemList) {
		for (int i = 0; i < itemList.Count; i++) {
			AddItem(itemList[i]);
		}
	}
	
	public void RemoveItem(ItemVisualBase collider) {
		itemList.Remove(collider);
	}
	
	public void RemoveItems(List<ItemVisualBase> itemList) {
		for (int i = 0; i < itemList.Count; i++) {
			RemoveItem(itemList[i]);
		}
	}
	
	public void RemoveAllItems() {
		itemList.Clear();
	}
	
	/// <summary>
	/// Returns the first item, in add order, whose colliders include the hit, but only if that
	/// collider's object is active in the hierarchy; otherwise it returns null.
	/// </summary>
	public ItemVisualBase GetVisualColliders(Collider collider) {
		for (int i = 0; i < itemList.Count; i++) {
				
			List<Collider> colliders = itemList[i].VisualColliders;

			if (colliders.Contains(collider) && collider.gameObject.activeInHierarchy) {
				return itemList[i];
			}
		}

		return null;
	}
}
