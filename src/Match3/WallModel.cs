/*
 * A wall between two grid squares, with a durability count.
 */
namespace Match3 {
	public class WallModel {
		public SquarePosition primaryPosition;
		public SquarePosition secondaryPosition;
		public int durability;
	}
}
