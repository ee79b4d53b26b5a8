/*
 * Starts the jam spread animation, points its four border pieces at the grid points around the
 * target square, and places the mask by spread direction.
 */
using UnityEngine;

namespace Match3
{
    public class JamActionController : MonoBehaviour
    {
        public JamBorderView topLeft;
        public JamBorderView topRight;
        public JamBorderView bottomLeft;
        public JamBorderView bottomRight;

        public Transform maskTransform;

        public JamActionController() : base()
        {
        }

        public void Init(SquarePosition from, SquarePosition to)
        {
            var animator = GetComponent<Animator>();
            // Plays from normalized time 0, so a reused object restarts the animation from the
            // beginning.
            animator.Play("JamSpread", -1, 0f);

            // Each piece covers its own square and those Up, Right and TopRight of it, so these
            // four pieces are exactly the ones that include `to`.
            topLeft.SetPos(to + SquarePosition.Left);
            topRight.SetPos(to);
            bottomLeft.SetPos(to + SquarePosition.BottomLeft);
            bottomRight.SetPos(to + SquarePosition.Down);

            topLeft.SetBorder();
            topRight.SetBorder();
            bottomLeft.SetBorder();
            bottomRight.SetBorder();

            // Integer Random.Range excludes its upper bound, so this yields 0 or 1 and randPart is
            // -1 or +1.
            var randPart = Random.Range(0, 2) * 2 - 1;
            var dif = to - from;
            if (dif.Equals(SquarePosition.Right))
            {
                maskTransform.localPosition = new Vector3(0.5f, 0.5f * randPart, 0f);
            }
            else if (dif.Equals(SquarePosition.Left))
            {
                maskTransform.localPosition = new Vector3(-0.5f, 0.5f * randPart, 0f);
            }
            else if (dif.Equals(SquarePosition.Up))
            {
                maskTransform.localPosition = new Vector3(0.5f * randPart, 0.5f, 0f);
            }
            else
            {
                maskTransform.localPosition = new Vector3(0.5f * randPart, -0.5f, 0f);
            }
        }
    }
}
