/*
 * Builds a wall with durability one on the given square, with its second square one step in the
 * direction named by the obstacle type. Any other obstacle type leaves secondaryPosition
 * unassigned, so the wall has no real second square.
 */
namespace Match3 {
	public class WallModelFactory {
		public static WallModel Create(ObstacleType wallType, SquarePosition mainPosition) {
			WallModel wallModel = new WallModel();
			wallModel.durability = 1;
			wallModel.primaryPosition = mainPosition;

			switch (wallType) {
				case ObstacleType.WallUp:
					wallModel.secondaryPosition = mainPosition + SquarePosition.Up;
					break;
				case ObstacleType.WallDown:
					wallModel.secondaryPosition = mainPosition + SquarePosition.Down;
					break;
				case ObstacleType.WallLeft:
					wallModel.secondaryPosition = mainPosition + SquarePosition.Left;
					break;
				case ObstacleType.WallRight:
					wallModel.secondaryPosition = mainPosition + SquarePosition.Right;
					break;
				default:
					break;
			}

			return wallModel;
		}
	}
}
