/*
 * Refreshes carpet border tiles after a cell changes by asking the view to update that cell and
 * all eight of its neighbours.
 */
using UnityEngine;

namespace Match3
{
    public class CarpetBordersController : MonoBehaviour
    {
        public CarpetBordersView carpetBordersView;

        public void UpdateBordersAt(SquarePosition position)
        {
            // A tile at p samples p, p+Up, p+Right and p+TopRight. So a change at this position
            // affects the tiles here and at Down, Left and BottomLeft, and the calls that follow
            // cover the upper and right neighbours as well.
            carpetBordersView.UpdateBordersAt(position);

            carpetBordersView.UpdateBordersAt(position + SquarePosition.Down);
            carpetBordersView.UpdateBordersAt(position + SquarePosition.Left);
            carpetBordersView.UpdateBordersAt(position + SquarePosition.BottomLeft);

            carpetBordersView.UpdateBordersAt(position + SquarePosition.Up);
            carpetBordersView.UpdateBordersAt(position + SquarePosition.TopLeft);

            carpetBordersView.UpdateBordersAt(position + SquarePosition.Right);
            carpetBordersView.UpdateBordersAt(position + SquarePosition.BottomRight);
            carpetBordersView.UpdateBordersAt(position + SquarePosition.TopRight);
        }

        public void Clear()
        {
            carpetBordersView.ClearBorders();
        }
    }
}
