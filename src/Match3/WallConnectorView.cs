/*
 * Picks the sprite and rotation for the connector drawn where square pos meets its right,
 * top-right and upper neighbours. SetPos must be called before SetConnector, which asks
 * WallManager about the four boundaries between those squares and counts them. Four walls show the
 * four-sided piece. Three show the three-sided piece, rotated by 0, 90, 180 or 270 degrees
 * depending on which wall is missing. Two pick a corner or straight piece and its rotation, and
 * fewer than two clear the sprite.
 */
using UnityEngine;

namespace Match3 {
	public class WallConnectorView : MonoBehaviour {
		public Sprite fourSided;
		public Sprite threeSided;
		public Sprite twoSidedCorner;
		public Sprite twoSidedStraight;
		public SpriteRenderer spriteRenderer;
		private SquarePosition pos;

		public void SetPos(SquarePosition pos) {
			this.pos = pos;
		}

		public void SetConnector() {
			int wallCount = 0;
			bool right = false;
			if (WallManager.Instance.IsWallBlockingBetween(pos, pos + SquarePosition.Right)) {
				right = true;
				wallCount++;
			}
			bool topRight = false;
			if (WallManager.Instance.IsWallBlockingBetween(pos + SquarePosition.Right, pos + SquarePosition.TopRight)) {
				topRight = true;
				wallCount++;
			}
			bool top = false;
			if (WallManager.Instance.IsWallBlockingBetween(pos + SquarePosition.TopRight, pos + SquarePosition.Up)) {
				top = true;
				wallCount++;
			}
			bool topLeft = false;
			// The checks walk around the meeting point in order, so right and top are opposite
			// boundaries, as are topRight and topLeft. The two-wall case relies on this.
			if (WallManager.Instance.IsWallBlockingBetween(pos + SquarePosition.Up, pos)) {
				topLeft = true;
				wallCount++;
			}
		
			if (wallCount == 4) {
				spriteRenderer.sprite = fourSided;
				return;
			}
			else if (wallCount == 3) {
				spriteRenderer.sprite = threeSided;
				if (right == false) {
					transform.rotation = Quaternion.Euler(0, 0, 0);
					return;
				}
				else if (topRight == false) {
					transform.rotation = Quaternion.Euler(0, 0, 90);
					return;
				}
				else if (top == false) {
					transform.rotation = Quaternion.Euler(0, 0, 180);
					return;
				}
				else if (topLeft == false) {
					transform.rotation = Quaternion.Euler(0, 0, 270);
					return;
				}
			}
			else if (wallCount == 2) {
				if (right) {
					if (topRight) {
						spriteRenderer.sprite = twoSidedCorner;
						transform.rotation = Quaternion.Euler(0, 0, 0);
						return;
					}
					else if (top) {
						spriteRenderer.sprite = twoSidedStraight;
						transform.rotation = Quaternion.Euler(0, 0, 90);
						return;
					}
					else if (topLeft) {
						spriteRenderer.sprite = twoSidedCorner;
						// This corner case is mirrored around the Y axis instead of being turned
						// about Z.
						transform.rotation = Quaternion.Euler(0, 180, 0);
						return;
					}
				}
				else if (topRight) {
					if (top) {
						spriteRenderer.sprite = twoSidedCorner;
						transform.rotation = Quaternion.Euler(0, 0, 90);
						return;
					}
					else if (topLeft) {
						spriteRenderer.sprite = twoSidedStraight;
						transform.rotation = Quaternion.Euler(0, 0, 0);
						return;
					}
				}
				else if (top && topLeft) {
					spriteRenderer.sprite = twoSidedCorner;
					transform.rotation = Quaternion.Euler(0, 0, 180);
					return;
				}
			}
			else {
				spriteRenderer.sprite = null;
			}
		}
	}
}
