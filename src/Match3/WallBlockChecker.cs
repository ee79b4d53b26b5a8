/*
 * Answers whether walls separate two board squares, using a nested map that goes from a wall's
 * primary square to its secondary square to the wall.
 */
using System.Collections.Generic;

namespace Match3 {
	public class WallBlockChecker : IWallBlockChecker {
		private SquarePosition diff;
		private Dictionary<SquarePosition, Dictionary<SquarePosition, WallModel>> wallModels = new Dictionary<SquarePosition, Dictionary<SquarePosition, WallModel>>();
		private int wallCount;

		public WallBlockChecker(Dictionary<SquarePosition, Dictionary<SquarePosition, WallModel>> wallModels) {
			this.wallModels = wallModels;
		}

		/// <summary>
		/// Squares more than one step apart are never blocked, and orthogonal neighbours are
		/// blocked by a direct wall. Diagonal neighbours are blocked when any of four wall pairs
		/// exists: both of p's walls, both of s's walls, the two walls stepped along rows from p
		/// and s, or the two stepped along columns.
		/// </summary>
		public bool IsWallBlockingBetween(SquarePosition p, SquarePosition s) {
			wallCount = 0;
			diff = p - s;
			if (diff.col > 1 || diff.col < -1 || diff.row > 1 || diff.row < -1) {
				return false;
			}
			else if (diff.col == 0 || diff.row == 0) {
				return GetWallBetween(p, s) != null;
			}
			else {
				if (GetWallBetween(p, p + SquarePosition.Down * diff.row) != null && GetWallBetween(p, p + SquarePosition.Left * diff.col) != null) {
					return true;
				}
				else if (GetWallBetween(s, s + SquarePosition.Up * diff.row) != null && GetWallBetween(s, s + SquarePosition.Right * diff.col) != null) {
					return true;
				}
				else if (GetWallBetween(p, p + SquarePosition.Down * diff.row) != null && GetWallBetween(s, s + SquarePosition.Up * diff.row) != null) {
					return true;
				}
				else if (GetWallBetween(p, p + SquarePosition.Left * diff.col) != null && GetWallBetween(s, s + SquarePosition.Right * diff.col) != null) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Lookup is one-directional: a wall stored from a to b is not found when asked for b to a,
		/// so callers must pass the squares in stored order.
		/// </summary>
		public WallModel GetWallBetween(SquarePosition primaryPosition, SquarePosition secondaryPosition) {
			if (wallModels.ContainsKey(primaryPosition) && wallModels[primaryPosition].ContainsKey(secondaryPosition)) {
				return wallModels[primaryPosition][secondaryPosition];
			}
			return null;
		}
	}
}
