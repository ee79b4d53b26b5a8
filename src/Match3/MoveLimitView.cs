/*
 * Picks one of four digit views by how many digits the remaining move count has, shows only that
 * view and forwards updates and shakes to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class MoveLimitView : MonoBehaviour
    {
        public MoveLimitDigitView oneDigitView;
        public MoveLimitDigitView twoDigitView;
        public MoveLimitDigitView threeDigitView;
        public MoveLimitDigitView fourDigitView;

        public void UpdateMoveLimitView()
        {
            int remainingMoves = LimitManager.Instance.GetRemainingMoves();

            // All four are hidden first so that exactly one is active afterwards.
            oneDigitView.gameObject.SetActive(false);
            twoDigitView.gameObject.SetActive(false);
            threeDigitView.gameObject.SetActive(false);
            fourDigitView.gameObject.SetActive(false);

            // 9 uses the one-digit view, 10 the two-digit view, 999 the three-digit view and 1000
            // or more the four-digit view; a negative count falls into the first branch.
            if(remainingMoves < 10)
            {
                oneDigitView.gameObject.SetActive(true);
                oneDigitView.UpdateMoveLimitView();
            } else if(remainingMoves < 100)
            {
                twoDigitView.gameObject.SetActive(true);
                twoDigitView.UpdateMoveLimitView();
            } else if (remainingMoves < 1000)
            {
                threeDigitView.gameObject.SetActive(true);
                threeDigitView.UpdateMoveLimitView();
            } else
            {
                fourDigitView.gameObject.SetActive(true);
                fourDigitView.UpdateMoveLimitView();
            }
            
        }

        public void Shake()
        {
            // Uses the same thresholds as UpdateMoveLimitView, so it shakes the view that was
            // shown as long as the count has not changed since.
            int remainingMoves = LimitManager.Instance.GetRemainingMoves();

            if (remainingMoves < 10)
            {
                oneDigitView.Shake();
            }
            else if (remainingMoves < 100)
            {
                twoDigitView.Shake();
            }
            else if (remainingMoves < 1000)
            {
                threeDigitView.Shake();
            }
            else
            {
                fourDigitView.Shake();
            }
        }
    }
}
