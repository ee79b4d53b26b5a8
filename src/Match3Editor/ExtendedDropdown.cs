/*
 * A Dropdown that invokes onPointerClick after its normal click handling, so listeners hear every
 * click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Match3Editor {
	public class ExtendedDropdown : Dropdown {
		public UnityEngine.Events.UnityEvent onPointerClick = new UnityEngine.Events.UnityEvent();

		public override void OnPointerClick(PointerEventData eventData) {
			base.OnPointerClick(eventData);
			onPointerClick.Invoke();
		}
	}
}
