/*
 * Forwards square building and clearing to the BoardSquaresView assigned in the Inspector.
 */
using UnityEngine;

namespace Match3
{
    public class BoardSquaresController : MonoBehaviour
    {
        public BoardSquaresView boardSquaresView;

        public void SetSquares()
        {
            boardSquaresView.SetSquares();
        }

        public void Clear()
        {
            boardSquaresView.ClearSquareObjects();
        }
    }
}
