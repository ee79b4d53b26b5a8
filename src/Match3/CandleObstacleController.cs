using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Candle obstacle controller: besides the base animations, a candle near a blast sways away
    /// from it and back.
    /// </summary>
    public class CandleObstacleController : ObstacleController
    {
        /// <summary>
        /// Lean in degrees for a blast right beside the candle; farther blasts lean it less.
        /// </summary>
        public float shakeAngle = 20f;
        public float shakeTime = 0.4f;

        /// <summary>
        /// diff points from the blast at basePosition to the candle at position, so a blast on the
        /// left (diff.col &gt; 0) tips the candle to the right. A blast straight above or below
        /// makes it bob instead of lean.
        /// </summary>
        public void AnimateFireworkShake(SquarePosition position, SquarePosition basePosition, SquarePosition diff)
        {
            PrepareAnimation();
            animator.Play(obstacleModel.type + "Shake", -1, 0f);
            animator.Update(0f);

            Transform view = obstacleView.transform;
            view.DOKill();
            view.localRotation = Quaternion.identity;
            view.localScale = Vector3.one;

            // The lean falls off with the distance between the blast and the candle, e.g. half the
            // angle two squares away.
            float strength = 1f / Mathf.Max(1f, SquarePosition.EuclideanDistanceBetween(position, basePosition));
            if (diff.col != 0)
            {
                float angle = -Mathf.Sign(diff.col) * shakeAngle * strength;
                DOTween.Sequence()
                    .Append(view.DORotate(new Vector3(0f, 0f, angle), shakeTime / 2f).SetEase(Ease.OutBack))
                    .Append(view.DORotate(Vector3.zero, shakeTime / 2f).SetEase(Ease.InSine))
                    .SetTarget(view);
            }
            else
            {
                DOTween.Sequence()
                    .Append(view.DOScaleY(1f - 0.2f * strength, shakeTime / 2f).SetEase(Ease.OutBack))
                    .Append(view.DOScaleY(1f, shakeTime / 2f).SetEase(Ease.InSine))
                    .SetTarget(view);
            }
        }
    }
}
