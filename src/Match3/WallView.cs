/*
 * Resets the wall object's rotation, then turns it 90 degrees when its two squares lie in
 * different rows.
 */
using UnityEngine;

namespace Match3 {
	public class WallView : MonoBehaviour {
		public Transform wallObjectTransform;
	
		public void SetWall(WallModel wallModel) {
			wallObjectTransform.localRotation = Quaternion.identity;
			
			SquarePosition relativePosition = wallModel.primaryPosition - wallModel.secondaryPosition;
			if (relativePosition.row != 0) {
				wallObjectTransform.Rotate(0, 0, 90);
			}
		}
	}
}
