/*
 * Refreshes every jam corner piece that can change when one square's jam changes, and passes Clear
 * straight to the view.
 */
using UnityEngine;

namespace Match3
{
    public class JamBordersController : MonoBehaviour
    {
        public JamBordersView jamBordersView;

        public JamBordersController() : base()
        {
        }

        public void UpdateBordersAt(SquarePosition position)
        {
            // A piece at p covers p and the squares Up, Right and TopRight of it, so these four
            // reach every piece covering position; the five below refresh or create pieces at the
            // other neighbours.
            jamBordersView.UpdateBordersAt(position);
            jamBordersView.UpdateBordersAt(position + SquarePosition.Down);
            jamBordersView.UpdateBordersAt(position + SquarePosition.Left);
            jamBordersView.UpdateBordersAt(position + SquarePosition.BottomLeft);

            jamBordersView.UpdateBordersAt(position + SquarePosition.Up);
            jamBordersView.UpdateBordersAt(position + SquarePosition.TopLeft);

            jamBordersView.UpdateBordersAt(position + SquarePosition.Right);
            jamBordersView.UpdateBordersAt(position + SquarePosition.BottomRight);
            jamBordersView.UpdateBordersAt(position + SquarePosition.TopRight);
        }

        public void Clear()
        {
            jamBordersView.ClearBorders();
        }
    }
}
