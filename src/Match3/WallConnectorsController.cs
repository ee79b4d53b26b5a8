/*
 * Redraws the four connectors that may touch a square, because each connector spans its own square
 * and that square's right, upper and top-right neighbours.
 */
using UnityEngine;

namespace Match3 {
	public class WallConnectorsController : MonoBehaviour {
		public WallConnectorsView view;

		public void UpdateConnectorsAt(SquarePosition position) {
			view.UpdateConnectorsAt(position);
			view.UpdateConnectorsAt(position + SquarePosition.Down);
			view.UpdateConnectorsAt(position + SquarePosition.Left);
			view.UpdateConnectorsAt(position + SquarePosition.BottomLeft);
		}

		public void Clear() {
			view.ClearConnectors();
		}
	}
}
