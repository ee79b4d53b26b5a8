/*
 * Auto-play agent that keeps making moves while moves remain and the board is Unlocked or in
 * ReleaseTime. Each move is chosen at random from the available hints, with plain swaps weighted
 * highest. StartPlay launches the loop, onComplete runs two seconds after the loop ends, and
 * Terminate stops the loop without calling onComplete.
 */
using System.Collections;
using UnityEngine;

namespace Match3
{
    //Make sure we only make a move if we have nothing animating on the board//
    public class WhaleAgent : MonoBehaviour, IAutoPlayAgent
    {
        public float swapWeight = 100.0f;
        public float powerupWeight = 50.0f;
        public float comboWeight = 25.0f;

        System.Action onComplete;
        Coroutine playCoroutine;

        public void StartPlay(System.Action onComplete)
        {
            this.onComplete = onComplete;
            playCoroutine = this.StartCoroutine(PlayCoroutine());
        }

        IEnumerator PlayCoroutine()
        {
            while (LimitManager.Instance.GetRemainingMoves() > 0 &&
                   (StateManager.Instance.state == BoardState.Unlocked || StateManager.Instance.state == BoardState.ReleaseTime))
            {
                // Polls every half second until AnimationTracker reports no registered animations,
                // such as the cupcake and smoothie decrease tweens.
                while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() > 0)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                
                MakeMove();
                // Each move is followed by at least three seconds before the tracker is polled
                // again.
                yield return new WaitForSeconds(3f);
            }

            yield return new WaitForSeconds(2f);

            onComplete();
        }

        void MakeMove()
        {
            var combo = HintManager.Instance.FindComboHint();
            var powerUpPosition = HintManager.Instance.FindPowerUpHint();
            var swap = HintManager.Instance.FindSwapHint();

            var hasCombo = combo != null;
            var hasPowerup = BoardManager.Instance.ValidatePosition(powerUpPosition);
            var hasSwap = swap != null;

            float totalWeight = 0.0f;
            if (hasCombo) totalWeight += comboWeight;
            if (hasPowerup) totalWeight += powerupWeight;
            if (hasSwap) totalWeight += swapWeight;

            // With every hint available the total is 175, so s below 25 plays the combo, below 75
            // the power-up, otherwise the swap; with no hints the total is 0 and no branch runs.
            float s = Random.Range(0.0f, totalWeight);
            if (s < comboWeight && hasCombo)
            {
                // Swaps the secondary cell toward the primary one; the second argument is the
                // direction offset between them.
                PlayerControlManager.Instance.OnSwap(combo.secondary, combo.primary - combo.secondary);
            }
            else if (s < comboWeight + powerupWeight && hasPowerup)
            {
                PlayerControlManager.Instance.OnDoubleClick(powerUpPosition);
            }
            else if (hasSwap)
            {
                PlayerControlManager.Instance.OnSwap(swap.targetPosition, swap.primaryPosition - swap.targetPosition);
            }
            //else no move found
        }

        public void Terminate()
        {
            // Stops the loop started by StartPlay; onComplete is not called in that case.
            StopCoroutine(playCoroutine);
        }

    }
}
