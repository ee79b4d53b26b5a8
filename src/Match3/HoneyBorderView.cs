/*
 * Sets one honey border sprite for the grid point shared by four squares, based on which of them
 * hold honey obstacles. SetBorder counts honey in the four squares. Four maps to Inside, three to
 * CornerOuter, two side by side to Side, two diagonal to Cross, one to CornerInner, and none to no
 * sprite. It then turns the object in 90-degree steps to match. SetPos must come first, since the
 * squares are found from the stored position.
 */
using UnityEngine;

namespace Match3
{
    public class HoneyBorderView : MonoBehaviour
    {
        public Sprite CornerInner;
        public Sprite CornerOuter;
        public Sprite Side;
        public Sprite Inside;
        public Sprite Cross;

        public SpriteRenderer SpriteRef;

        private SquarePosition pos;

        public HoneyBorderView() : base()
        {
        }

        public void SetPos(SquarePosition pos)
        {
            this.pos = pos;
        }

        public void SetBorder()
        {
            // Goes up once for every honey obstacle found, not once per square, so it equals the
            // number of honey squares only while each square holds at most one.
            int acitive_cnt = 0;

            bool TLActive = false;
            // The four squares checked are TL at pos, TR one step Up, BL one step Right and BR one
            // step TopRight; the rotations below refer to these labels.
            SquareModel TL = BoardManager.Instance.GetSquare(pos);
            if (TL.HasObstacle())
            {
                foreach (var obstacle in TL.container.obstacles)
                {
                    if (ObstacleManager.Instance.IsHoney(obstacle.type))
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
                    if (ObstacleManager.Instance.IsHoney(obstacle.type))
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
                    if (ObstacleManager.Instance.IsHoney(obstacle.type))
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
                    if (ObstacleManager.Instance.IsHoney(obstacle.type))
                    {
                        BRActive = true;
                        acitive_cnt++;
                    }
                }
            }

            // Inside and the empty case leave the rotation from the previous call in place.
            if (acitive_cnt == 4)
            {
                SpriteRef.sprite = Inside;
                return;
            }
            else if (acitive_cnt == 3)
            {
                // Three honey squares: the outer corner turns by which square is missing, TL 0, BL
                // 90, BR 180, otherwise TR 270 degrees; these set world rotation, not local.
                SpriteRef.sprite = CornerOuter;
                if (!TLActive)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                }
                else if (!BLActive)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
                }
                else if (!BRActive)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
                }
                else
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 270f));
                }
                return;
            }
            else if (acitive_cnt == 2)
            {
                // Two squares sharing an edge give Side, turned 0 for TL and BL, 90 for BL and BR,
                // 180 for BR and TR, 270 for TR and TL.
                SpriteRef.sprite = Side;
                if (TLActive && BLActive)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                }
                else if (BLActive && BRActive)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
                }
                else if (BRActive && TRActive)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
                }
                else if (TRActive && TLActive)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 270f));
                }
                else
                {
                    // Two diagonal squares give Cross, 0 degrees for TL and BR, 90 for TR and BL;
                    // if neither pair is set, the rotation is left unchanged.
                    SpriteRef.sprite = Cross;
                    if (TLActive && BRActive)
                    {
                        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                    }
                    else if (TRActive && BLActive)
                    {
                        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
                    }
                }
                return;
            }
            else if (acitive_cnt == 1)
            {
                // One honey square: the inner corner turns toward it, TL 0, BL 90, BR 180,
                // otherwise TR 270 degrees.
                SpriteRef.sprite = CornerInner;
                if (TLActive)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0));
                }
                else if (BLActive)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
                }
                else if (BRActive)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
                }
                else
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 270f));
                }
                return;
            }
            else 
            {
                // The object is kept, so a later SetBorder can show a sprite again.
                SpriteRef.sprite = null;
                return;
            }
        }
    }
}
