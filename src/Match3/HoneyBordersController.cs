/*
 * Refreshes every honey corner piece that can change when one square's honey changes, and passes
 * Clear straight to the view.
 */
using UnityEngine;

namespace Match3
{
    public class HoneyBordersController : MonoBehaviour
    {
        public HoneyBordersView honeyBordersView;

        public HoneyBordersController() : base()
        {
        }

        public void UpdateBordersAt(SquarePosition position)
        {
            // A piece at point p covers p and the squares Up, Right and TopRight of it, so these
            // four calls reach every piece covering position itself; the five below refresh or
            // create the pieces at the remaining neighbours.
            honeyBordersView.UpdateBordersAt(position);
            honeyBordersView.UpdateBordersAt(position + SquarePosition.Down);
            honeyBordersView.UpdateBordersAt(position + SquarePosition.Left);
            honeyBordersView.UpdateBordersAt(position + SquarePosition.BottomLeft);

            honeyBordersView.UpdateBordersAt(position + SquarePosition.Up);
            honeyBordersView.UpdateBordersAt(position + SquarePosition.TopLeft);

            honeyBordersView.UpdateBordersAt(position + SquarePosition.Right);
            honeyBordersView.UpdateBordersAt(position + SquarePosition.BottomRight);
            honeyBordersView.UpdateBordersAt(position + SquarePosition.TopRight);
        }

        public void Clear()
        {
            honeyBordersView.ClearBorders();
        }
    }
}
