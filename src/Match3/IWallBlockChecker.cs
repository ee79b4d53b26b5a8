namespace Match3
{
    /// <summary>
    /// Interface to check if a position is blocked with a wall in a specified direction towards another position
    /// </summary>
    public interface IWallBlockChecker
    {
        /// <summary>
        /// Check if primary position is blocked with a wall in direction to secondary position
        /// </summary>
        /// <param name="primaryPosition">The primary, starting position</param>
        /// <param name="secondaryPosition">The secondary, destination position</param>
        /// <returns>Blocking wall found or not</returns>
        bool IsWallBlockingBetween(SquarePosition primaryPosition, SquarePosition secondaryPosition);
        
        /// <summary>
        /// Check if primary position is blocked with a wall in direction to secondary position and return it
        /// </summary>
        /// <param name="primaryPosition">The primary, starting position</param>
        /// <param name="secondaryPosition">The secondary, destination position</param>
        /// <returns>The blocking wall, if any</returns>
        WallModel GetWallBetween(SquarePosition primaryPosition, SquarePosition secondaryPosition);
    }
}
