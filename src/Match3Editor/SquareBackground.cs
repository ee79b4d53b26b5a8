/*
 * Chooses and rotates the border sprite for one grid corner point, which is shared by the squares
 * at (x,y), (x,y-1), (x-1,y) and (x-1,y-1). SetBorder reads those four square types from the Board
 * and sums their enum values to pick a tile shape. The rotation then depends on which of the four
 * positions are Base or None.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class SquareBackground : MonoBehaviour
    {
        /// <summary>
        /// Tile shapes used by SetBorder; Alpha0 is used when the sum matches no listed case.
        /// </summary>
        public Sprite CornerInner;
        public Sprite CornerOuter;
        public Sprite Side;
        public Sprite Inside;
        public Sprite Cross;
        public Sprite Alpha0;
        public Image Image;

        private Board _board;
        private int x;
        private int y;

        private void Awake()
        {
            _board = ServiceLocator.Instance.Board;
        }

        /// <summary>
        /// Must be set before SetBorder, which reads the neighbours at x-1 and y-1.
        /// </summary>
        public void Init(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// A sum of 4 gives Inside and 3 gives an outer corner rotated by which position is None. A
        /// sum of 2 gives a side when the two Base squares share an edge, or a cross for a diagonal
        /// pair. A sum of 1 gives an inner corner rotated by which position is Base, and anything
        /// else gives Alpha0. The Inside and Alpha0 cases leave the previous rotation in place.
        /// </summary>
        public void SetBorder()
        {
            Match3.SquareType me = _board.GetSquareType(x, y);
            Match3.SquareType left = _board.GetSquareType(x, y - 1);
            Match3.SquareType top = _board.GetSquareType(x - 1, y);
            Match3.SquareType center = _board.GetSquareType(x - 1, y - 1);
            int validCount = (int)me + (int)left + (int)top + (int)center;
            if (validCount == 4)
            {
                Image.sprite = Inside;
            }
            else if (validCount == 3)
            {
                Image.sprite = CornerOuter;
                if (me == Match3.SquareType.None)
                    transform.rotation = Quaternion.Euler(0, 0, 180);
                else if (top == Match3.SquareType.None)
                    transform.rotation = Quaternion.Euler(0, 0, 270);
                else if (center == Match3.SquareType.None)
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                else
                    transform.rotation = Quaternion.Euler(0, 0, 90);
            }
            else if (validCount == 2)
            {
                Image.sprite = Side;
                if (me == Match3.SquareType.Base && top == Match3.SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 180);
                else if (top == Match3.SquareType.Base && center == Match3.SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 270);
                else if (center == Match3.SquareType.Base && left == Match3.SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                else if (left == Match3.SquareType.Base && me == Match3.SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 90);
                else
                {
                    Image.sprite = Cross;
                    if (me == Match3.SquareType.Base && center == Match3.SquareType.Base)
                        transform.rotation = Quaternion.Euler(0, 0, 180);
                    else if (left == Match3.SquareType.Base && top == Match3.SquareType.Base)
                        transform.rotation = Quaternion.Euler(0, 0, 270);
                }
            }
            else if (validCount == 1)
            {
                Image.sprite = CornerInner;
                if (me == Match3.SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 180);
                else if (top == Match3.SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 270);
                else if (center == Match3.SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 360);
                else
                    transform.rotation = Quaternion.Euler(0, 0, 90);
            }
            else
            {
                Image.sprite = Alpha0;
            }
        }
    }
}
