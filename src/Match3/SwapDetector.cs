/*
 * Turns mouse input on a board collider into player actions. Each press reports a click on the
 * grid square under the cursor, and a press within half a second of the last one also reports a
 * double click. A double-click press does not reset the drag state.
 */
using UnityEngine;

namespace Match3 {
	[RequireComponent(typeof(BoxCollider))]
	public class SwapDetector : MonoBehaviour {
		private Vector3 initialDragPosition;
		private float clickTime;
		private float dragTime;
		private bool dragTerminated;
		private const float dragTerminationTime = 0.05f;
		private const float doubleClickTime = 0.5f;
		private Coroutine clickCoroutine;

		private void OnMouseDown() {
			initialDragPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			SquarePosition gridPos = BoardManager.Instance.RealPositionToSquarePosition(initialDragPosition);
			PlayerControlManager.Instance.OnClick(gridPos);

			if ((Time.time - clickTime) < doubleClickTime) {
				PlayerControlManager.Instance.OnDoubleClick(gridPos);
			}
			else {
				dragTime = 0;
				dragTerminated = false;
			}
			clickTime = Time.time;
		}

		private void OnMouseDrag() {
			dragTime += Time.deltaTime;

			if (!dragTerminated && dragTime > dragTerminationTime) {
				Vector3 dragPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Vector3 diff = dragPosition - initialDragPosition;
				// The threshold is compared with the squared distance, so the drag must move about
				// 0.45 world units (the square root of 0.2).
				if (diff.sqrMagnitude > 0.2) {
					Vector2 direction = diff / diff.magnitude;
					SquarePosition speed = SquarePosition.PosFromVector2(direction);
					// A snapped step with exactly one nonzero axis is a straight move, so diagonal
					// drags send nothing. Only one swap is sent per drag, and the drag state is
					// reset only on a press that is not a double click.
					if (speed.col * speed.row == 0 && (speed.col != 0 || speed.row != 0)) {
						dragTerminated = true;
						SquarePosition initGridPos = BoardManager.Instance.RealPositionToSquarePosition(initialDragPosition);
						PlayerControlManager.Instance.OnSwap(initGridPos, speed);
					}
				}
			}
		}
	}
}
