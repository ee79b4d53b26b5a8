/*
 * Auto-play agent that makes one move per second while moves remain and the board is Unlocked or
 * in ReleaseTime. Each move is chosen at random from the available hints, with combos and
 * power-ups weighted above plain swaps. StartPlay launches the loop, onComplete runs two seconds
 * after the loop ends, and Terminate stops the loop without calling onComplete.
 */
using System.Collections;
using UnityEngine;

namespace Match3
{
    public class AggressiveAgent : MonoBehaviour, IAutoPlayAgent
    {
        public float swapWeight = 100.0f;
        public float powerupWeight = 250.0f;
        public float comboWeight = 250.0f;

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
                MakeMove();
                yield return new WaitForSeconds(1f);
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

            // Thresholds are cumulative over all three weights: with every hint available the
            // total is 600, so s below 250 plays the combo, below 500 the power-up, otherwise the
            // swap; without a combo the total is 350, so an available power-up is always chosen.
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
        }

        public void Terminate()
        {
            StopCoroutine(playCoroutine);
        }
    }
}
