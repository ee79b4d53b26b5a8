/*
 * Thin front for the garland border view: updating a square's borders and clearing all borders are
 * passed straight to the view set in the inspector.
 */
using UnityEngine;

namespace Match3
{
    public class GarlandBorderController : MonoBehaviour
    {
        public GarlandBorderView garlandBorderView;

        public GarlandBorderController() : base()
        {
        }

        public void UpdateBordersAt(SquarePosition position)
        {
            garlandBorderView.UpdateBordersAt(position);
        }

        public void Clear()
        {
            garlandBorderView.ClearBorders();
        }
    }
}
