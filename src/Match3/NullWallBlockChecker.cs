/*
 * Wall checker that reports no walls: every pair is unblocked and every wall lookup returns null.
 */
namespace Match3 {
	public class NullWallBlockChecker : IWallBlockChecker {
		public bool IsWallBlockingBetween(SquarePosition primaryPosition, SquarePosition secondaryPosition) {
			return false;
		}

		public WallModel GetWallBetween(SquarePosition primaryPosition, SquarePosition secondaryPosition) {
			return null;
		}
	}
}
