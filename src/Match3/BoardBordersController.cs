/*
 * Forwards border building and clearing to the BoardBordersView assigned in the Inspector.
 */
using UnityEngine;

namespace Match3
{
    public class BoardBordersController : MonoBehaviour
    {
        public BoardBordersView boardBordersView;

        public void SetBorders()
        {
            boardBordersView.SetBorders();
        }

        public void Clear()
        {
            boardBordersView.ClearBorders();
        }
    }
}
