/*
 * Picks the jam border sprite for the grid point shared by four squares: pos and the squares Up,
 * Right and TopRight of it. It counts Jam1 obstacles in those squares and chooses from a full set
 * of pre-drawn sprites, so unlike the honey piece it never rotates the transform. SetPos must come
 * before SetBorder.
 */
using UnityEngine;

namespace Match3
{
    public class JamBorderView : MonoBehaviour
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

        private SquarePosition pos;

        public JamBorderView() : base()
        {
        }

        public void SetPos(SquarePosition pos)
        {
            this.pos = pos;
        }

        public void SetBorder()
        {
            // Goes up once per Jam1 obstacle, not once per square, so it equals the number of jam
            // squares only while each holds at most one.
            int acitive_cnt = 0;

            bool TLActive = false;
            // TL is the square at pos, TR one step Up, BL one step Right and BR one step TopRight.
            SquareModel TL = BoardManager.Instance.GetSquare(pos);
            if (TL.HasObstacle())
            {
                foreach(var obstacle in TL.container.obstacles)
                {
                    // Only Jam1 counts; any other ObstacleType is ignored.
                    if (obstacle.type == ObstacleType.Jam1)
                    {
                        TLActive = true;
                        acitive_cnt++;
                    }
                }
            }

            bool TRActive = false;
            SquareModel TR = BoardManager.Instance.GetSquare(pos + SquarePosition.Up);
            if (TR.HasObstacle())
            {
                foreach (var obstacle in TR.container.obstacles)
                {
                    if (obstacle.type == ObstacleType.Jam1)
                    {
                        TRActive = true;
                        acitive_cnt++;
                    }
                }
            }

            bool BLActive = false;
            SquareModel BL = BoardManager.Instance.GetSquare(pos + SquarePosition.Right);
            if (BL.HasObstacle())
            {
                foreach (var obstacle in BL.container.obstacles)
                {
                    if (obstacle.type == ObstacleType.Jam1)
                    {
                        BLActive = true;
                        acitive_cnt++;
                    }
                }
            }

            bool BRActive = false;
            SquareModel BR = BoardManager.Instance.GetSquare(pos + SquarePosition.TopRight);
            if (BR.HasObstacle())
            {
                foreach (var obstacle in BR.container.obstacles)
                {
                    if (obstacle.type == ObstacleType.Jam1)
                    {
                        BRActive = true;
                        acitive_cnt++;
                    }
                }
            }

            if (acitive_cnt == 4)
            {
                SpriteRef.sprite = inside;
                return;
            }
            else if (acitive_cnt == 3)
            {
                // Three jam squares, sprite chosen by the missing one: BR gives
                // innerCornerTopRight, TR gives innerCornerTopLeft, BL gives
                // innerCornerBottomRight, and TL gives innerCornerBottomLeft.
                if (TLActive && TRActive && BLActive)
                {
                    SpriteRef.sprite = innerCornerTopRight;
                }
                else if (TLActive && BRActive && BLActive)
                {
                    SpriteRef.sprite = innerCornerTopLeft;
                }
                else if (TLActive && TRActive && BRActive)
                {
                    SpriteRef.sprite = innerCornerBottomRight;
                }
                else
                {
                    SpriteRef.sprite = innerCornerBottomLeft;
                }
                return;
            }
            else if (acitive_cnt == 2)
            {
                // TL+BL gives sideTop, TL+TR sideRight, BL+BR sideLeft, TR+BR sideBottom, and
                // TL+BR cornerDoubleBL2TR. Any other case, including one square holding two Jam1
                // obstacles, falls to cornerDoubleTL2BR.
                if (TLActive && BLActive)
                {
                    SpriteRef.sprite = sideTop;
                }
                else if (TLActive && TRActive)
                {
                    SpriteRef.sprite = sideRight;
                }
                else if (BLActive && BRActive)
                {
                    SpriteRef.sprite = sideLeft;
                }
                else if (TRActive && BRActive)
                {
                    SpriteRef.sprite = sideBottom;
                }
                else if (TLActive && BRActive)
                {
                    SpriteRef.sprite = cornerDoubleBL2TR;
                }
                else
                {
                    SpriteRef.sprite = cornerDoubleTL2BR;
                }
                return;
            }
            else if (acitive_cnt == 1)
            {
                // One jam square: TL gives cornerBottomLeft, BL cornerBottomRight, TR
                // cornerTopLeft, and BR cornerTopRight.
                if (TLActive)
                {
                    SpriteRef.sprite = cornerBottomLeft;
                }
                else if (BLActive)
                {
                    SpriteRef.sprite = cornerBottomRight;
                }
                else if (TRActive)
                {
                    SpriteRef.sprite = cornerTopLeft;
                }
                else
                {
                    SpriteRef.sprite = cornerTopRight;
                }
                return;
            }
            else 
            {
                // The object stays, so a later SetBorder can show a sprite again.
                SpriteRef.sprite = null;
                return;
            }
        }
    }
}
