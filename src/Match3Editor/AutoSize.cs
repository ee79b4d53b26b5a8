/*
 * Keeps this rect 85 units larger than Target on each axis every frame, and zooms it by
 * scrollAmount divided by 100, so 10 changes the scale by 0.1.
 */
using UnityEngine;

namespace Match3Editor {
	public class AutoSize : MonoBehaviour {
		[SerializeField] private RectTransform Target;

		RectTransform transform;

		private void Start() {
			transform = base.transform as RectTransform;
		}

		private void Update() {
			transform.sizeDelta = Target.sizeDelta + new Vector2(85, 85);
		}

		/// <summary>
		/// Inc and Dec both add the amount, so its sign sets the direction. Only the x scale is
		/// checked against the 1 cap or the 0.4 floor.
		/// </summary>
		public void Inc(float scrollAmount) {
			transform.localScale += Vector3.one * scrollAmount / 100f;
			if (transform.localScale.x > 1) {
				transform.localScale = Vector3.one;
			}
		}

		public void Dec(float scrollAmount) {
			transform.localScale += Vector3.one * scrollAmount / 100f;
			if (transform.localScale.x < 0.4f) {
				transform.localScale = Vector3.one * 0.4f;
			}
		}
	}

}
