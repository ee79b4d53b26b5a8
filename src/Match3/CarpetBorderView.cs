/*
 * Chooses the sprite for one carpet border tile from which of the four cells at its corner have
 * carpet, as reported by CarpetManager: pos, above, right and above-right. Each case uses its own
 * pre-drawn sprite instead of a rotation. SetPos must run before SetBorder.
 */
using UnityEngine;

namespace Match3
{
    public class CarpetBorderView : MonoBehaviour
    {
        public Sprite cornerTopLeft;
        public Sprite cornerTopRight;
        public Sprite cornerBottomLeft;
        public Sprite cornerBottomRight;

        public Sprite cornerDoubleTL2BR;
        public Sprite cornerDoubleBL2TR;

        public Sprite innerCornerTopLeft;
        public Sprite innerCornerTopRight;
        public Sprite innerCornerBottomLeft;
        public Sprite innerCornerBottomRight;

        public Sprite inside;

        public Sprite sideTop;
        public Sprite sideLeft;
        public Sprite sideRight;
        public Sprite sideBottom;

        public SpriteRenderer SpriteRef;

        SquarePosition pos;

        public void SetPos(SquarePosition pos)
        {
            this.pos = pos;
        }

        public void SetBorder()
        {
            // typeSum counts the carpeted cells, from 0 to 4, and selects the case; the four flags
            // then tell which cells they are.
            int typeSum = 0;

            var current = CarpetManager.Instance.HasCarpet(pos);
            bool currentValue = false;
            if (current)
            {
                currentValue = true;
                typeSum++;
            }

            var up = CarpetManager.Instance.HasCarpet(pos + SquarePosition.Up);
            bool upValue = false;
            if (up)
            {
                upValue = true;
                typeSum++;
            }

            var right = CarpetManager.Instance.HasCarpet(pos + SquarePosition.Right);
            bool rightValue = false;
            if (right)
            {
                rightValue = true;
                typeSum++;
            }

            var topRight = CarpetManager.Instance.HasCarpet(pos + SquarePosition.TopRight);
            bool topRightValue = false;
            if (topRight)
            {
                topRightValue = true;
                typeSum++;
            }

            if (typeSum == 4)
            {
                //full square
                SpriteRef.sprite = inside;
            }

            else if (typeSum == 3)
            {
                //angle cover
                if (currentValue && upValue && rightValue)
                {
                    // Seen from the corner, current is bottom-left, up is top-left, right is
                    // bottom-right and topRight is top-right. Each inner corner sprite is named
                    // for the one cell without carpet; for example, topRight missing gives
                    // innerCornerTopRight.
                    SpriteRef.sprite = innerCornerTopRight;
                }
                else if (currentValue && topRightValue && rightValue)
                {
                    SpriteRef.sprite = innerCornerTopLeft;
                }
                else if (currentValue && upValue && topRightValue)
                {
                    SpriteRef.sprite = innerCornerBottomRight;
                }
                else
                {
                    SpriteRef.sprite = innerCornerBottomLeft;
                }
            }

            else if (typeSum == 2)
            {
                //side cover
                if (currentValue && rightValue)
                {
                    // Side sprites are named for the edge facing the empty pair; for example, the
                    // bottom pair current and right gives sideTop, and the left pair current and
                    // up gives sideRight.
                    SpriteRef.sprite = sideTop;
                }
                else if (currentValue && upValue)
                {
                    SpriteRef.sprite = sideRight;
                }
                else if (rightValue && topRightValue)
                {
                    SpriteRef.sprite = sideLeft;
                }
                else if (upValue && topRightValue)
                {
                    SpriteRef.sprite = sideBottom;
                }
                else if (currentValue && topRightValue)
                {
                    // Current with topRight is the bottom-left to top-right diagonal. The
                    // remaining case can only be up with right, the other diagonal.
                    SpriteRef.sprite = cornerDoubleBL2TR;
                }
                else
                {
                    SpriteRef.sprite = cornerDoubleTL2BR;
                }
            }

            else if (typeSum == 1)
            {
                // angle cut
                if (currentValue)
                {
                    // With one carpeted cell, the corner sprite is named for that cell's quadrant;
                    // for example, only right gives cornerBottomRight.
                    SpriteRef.sprite = cornerBottomLeft;
                }
                else if (rightValue)
                {
                    SpriteRef.sprite = cornerBottomRight;
                }
                else if (upValue)
                {
                    SpriteRef.sprite = cornerTopLeft;
                }
                else
                {
                    SpriteRef.sprite = cornerTopRight;
                }
            }
            else
            {
                // No carpet around the corner clears the sprite.
                SpriteRef.sprite = null;
            }
        }
    }
}
