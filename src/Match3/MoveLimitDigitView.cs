/*
 * Shows the remaining move count in a text field and plays the Warning, Idle or Shake state on its
 * animator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class MoveLimitDigitView : MonoBehaviour
    {
        public Text text;
        public Animator animator;

        public void UpdateMoveLimitView()
        {
            text.text = LimitManager.Instance.GetRemainingMoves().ToString();

            // Five or fewer moves warn, so 5 plays Warning and 6 plays Idle; a Complete board
            // always shows Idle.
            if (LimitManager.Instance.GetRemainingMoves() <= 5 && StateManager.Instance.state != BoardState.Complete)
            {
                animator.Play("Warning");
            }
            else
            {
                animator.Play("Idle");
            }

            
        }

        public void Shake()
        {
            animator.Play("Shake");
        }
    }
}
