/*
 * Chooses the sprite and rotation of one board border tile from the four level squares that meet
 * at its corner: the one at pos, the one above, the one to the right and the one above-right. A
 * missing square counts as None. The sprite fields are overwritten from the DebugManager's
 * selected board set on every SetBorder call, so their Inspector values are not what gets shown.
 * SetPos must run before SetBorder.
 */
using UnityEngine;

namespace Match3
{
    public class BorderSquareView : MonoBehaviour
    {
        public Sprite CornerInner;
        public Sprite CornerOuter;
        public Sprite Side;
        public Sprite Inside;
        public Sprite Cross;
        public SpriteRenderer SpriteRef;

        SquarePosition pos;

        public void SetPos(SquarePosition pos)
        {
            this.pos = pos;
        }

        public void SetBorder()
        {
            SquareModel currentSquare = BoardManager.Instance.GetSquare(pos);
            SquareType currentSquareType = currentSquare == null ? SquareType.None : currentSquare.type;
            SquareModel Up = BoardManager.Instance.GetSquare(pos + SquarePosition.Up);
            SquareType topSide = Up == null ? SquareType.None : Up.type;
            SquareModel Right = BoardManager.Instance.GetSquare(pos + SquarePosition.Right);
            SquareType rightSide = Right == null ? SquareType.None : Right.type;
            SquareModel TopRight = BoardManager.Instance.GetSquare(pos + SquarePosition.TopRight);
            SquareType topRightSquareType = TopRight == null ? SquareType.None : TopRight.type;
            // This counts the Base squares around the corner. It assumes None casts to 0 and Base
            // to 1.
            int typeSum = (int)currentSquareType + (int)topSide + (int)rightSide + (int)topRightSquareType;

            // The selected set needs at least five sprites, read by index in the order inner
            // corner, outer corner, side, inside, cross.
            CornerInner = DebugManager.Instance.GetSelectedBoardSprites()[0];
            CornerOuter = DebugManager.Instance.GetSelectedBoardSprites()[1];
            Side = DebugManager.Instance.GetSelectedBoardSprites()[2];
            Inside = DebugManager.Instance.GetSelectedBoardSprites()[3];
            Cross = DebugManager.Instance.GetSelectedBoardSprites()[4];

            if (typeSum == 4)
            {
                //full square
                SpriteRef.sprite = Inside;
            }

            else if (typeSum == 3)
            {
                //angle cover
                SpriteRef.sprite = CornerOuter;
                // With three Base squares, the rotation points the outer corner at the one missing
                // square; for example, only the above-right missing gives 180 degrees.
                if (currentSquareType == SquareType.None)
                    transform.rotation = Quaternion.Euler(0, 0, 0);

                else if (rightSide == SquareType.None)
                    transform.rotation = Quaternion.Euler(0, 0, 90);

                else if (topRightSquareType == SquareType.None)
                    transform.rotation = Quaternion.Euler(0, 0, 180);

                else
                    transform.rotation = Quaternion.Euler(0, 0, 270);
            }

            else if (typeSum == 2)
            {
                //side cover
                SpriteRef.sprite = Side;
                // Two neighbouring Base squares pick the side rotation by which pair they are; for
                // example, current and right, the bottom pair, give 0 degrees.
                if (currentSquareType == SquareType.Base && rightSide == SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 0);

                else if (rightSide == SquareType.Base && topRightSquareType == SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 90);

                else if (topRightSquareType == SquareType.Base && topSide == SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 180);

                else if (topSide == SquareType.Base && currentSquareType == SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 270);

                else //cross
                {
                    // Only diagonal pairs reach here: current with above-right gives 0 degrees,
                    // and above with right gives 90.
                    SpriteRef.sprite = Cross;
                    if (currentSquareType == SquareType.Base && topRightSquareType == SquareType.Base)
                        transform.rotation = Quaternion.Euler(0, 0, 0);

                    else if (topSide == SquareType.Base && rightSide == SquareType.Base)
                        transform.rotation = Quaternion.Euler(0, 0, 90);
                }
            }

            else if (typeSum == 1)
            {
                // angle cut
                SpriteRef.sprite = CornerInner;
                // With one Base square, the inner corner turns toward it; for example, only the
                // right square gives 90 degrees.
                if (currentSquareType == SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 0);

                else if (rightSide == SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 90);

                else if (topRightSquareType == SquareType.Base)
                    transform.rotation = Quaternion.Euler(0, 0, 180);

                else
                    transform.rotation = Quaternion.Euler(0, 0, 270);
            }

            else
            {
                // No surrounding Base square means the tile draws nothing.
                SpriteRef.sprite = null;
            }
        }
    }
}
