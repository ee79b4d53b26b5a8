using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Plays the power-up effects and calls the consumers' stage callbacks at their moments, in
    /// the order given, one stepTime apart unless said otherwise. The callbacks carry the game
    /// logic (hits, locks, gravity); the effect objects are only what the player sees. Each
    /// animation keeps the AnimationTracker busy until its last callback ran.
    /// </summary>
    [Serializable]
    public class PowerUpAnimationHelper
    {
        public GameObject bombEffectPrefab;
        public GameObject fireworkEffectPrefab;
        public GameObject planeEffectPrefab;
        public GameObject rainbowEffectPrefab;
        public GameObject rainbowTrailPrefab;
        public GameObject explosionEffectPrefab;

        public float stepTime = 0.15f;
        /// <summary>
        /// Seconds a firework takes from one square to the next.
        /// </summary>
        public float fireworkStepTime = 0.04f;
        /// <summary>
        /// Seconds between a firework hitting a square and the square settling.
        /// </summary>
        public float fireworkSettleTime = 0.3f;
        public float planeFlightTime = 0.8f;
        public float rainbowChargeTime = 0.5f;
        /// <summary>
        /// Squares per second of a rainbow trail; the fast trail (rainbow hammer) is twice as fast.
        /// </summary>
        public float rainbowTrailSpeed = 12f;
        /// <summary>
        /// Delays between the planes a double plane launches, without and with the plane booster.
        /// </summary>
        public float planeLaunchDelay = 0.1f;
        public float boosterPlaneLaunchDelay = 0.06f;

        [NonSerialized]
        private int animationCount;

        /// <summary>
        /// Bomb: the square shines, the wave (onShake) goes out with the first ring, then the
        /// second ring, the third ring's shake, the fall and the end.
        /// </summary>
        public void AnimateBomb(SquarePosition position, Action<ContainerShakeAwayParameters> onShake, Action step1, Action step2, Action step3, Action step4, Action step5, Action onComplete)
        {
            var effect = Spawn(bombEffectPrefab, position);
            Steps("Bomb", effect, step1, () => { onShake(new ContainerShakeAwayParameters()); step2(); }, step3, step4, step5, onComplete);
        }

        /// <summary>
        /// Two bombs: they pull together (onShakeClose), the square shines, the wave (onShakeAway)
        /// goes out with the first ring, then three more stages, the fall and the end.
        /// </summary>
        public void AnimateBombBomb(SquarePosition position, SquarePosition direction, Action<ContainerShakeAwayParameters> onShakeClose, Action<ContainerShakeAwayParameters> onShakeAway, Action step1, Action step2, Action step3, Action step4, Action step5, Action step6, Action onComplete)
        {
            var effect = Spawn(bombEffectPrefab, position);
            effect.transform.localScale = Vector3.one * 2f;
            Steps("BombBomb", effect, () => onShakeClose(new ContainerShakeAwayParameters()), step1,
                () => { onShakeAway(new ContainerShakeAwayParameters()); step2(); }, step3, step4, step5, step6, onComplete);
        }

        /// <summary>
        /// Bomb with firework: the four line stages one after another, then the end.
        /// </summary>
        public void AnimateComboBombFirework(SquarePosition position, SquarePosition direction, Action step1, Action step2, Action step3, Action step4, Action onComplete)
        {
            var effect = Spawn(bombEffectPrefab, position);
            Steps("BombFirework", effect, step1, step2, step3, step4, onComplete);
        }

        /// <summary>
        /// Two fireworks meet at secondary; onComplete fires the lines, onAnimationEnd follows.
        /// </summary>
        public void AnimateFireworkFirework(SquarePosition primary, SquarePosition secondary, Action onComplete, Action onAnimationEnd = null)
        {
            var effect = Spawn(fireworkEffectPrefab, primary);
            effect.transform.DOMove(BoardManager.Instance.SquarePositionToRealGlobalPosition(secondary), stepTime).SetTarget(effect.transform);
            Steps("FireworkFirework", effect, () => { }, onComplete, () => onAnimationEnd?.Invoke());
        }

        /// <summary>
        /// A flash where a firework power-up goes off, turned along its line.
        /// </summary>
        public void AnimateFireworkPowerUpEffect(DropType fireworkType, SquarePosition position)
        {
            var effect = Spawn(explosionEffectPrefab, position);
            effect.transform.rotation = LineRotation(fireworkType, 1);
            Steps("FireworkEffect", effect, () => { }, () => { });
        }

        /// <summary>
        /// Two rockets leave position in opposite directions along the line; the first returned
        /// rocket flies to the negative side (left or down), the second to the positive side. As
        /// they reach the square index steps away, onStep(index, direction) runs (index 0 first,
        /// with direction 1), and onEnd(index, direction) fireworkSettleTime later. The steps go
        /// as far as the board is wide (or high), so every square of the line is reached.
        /// </summary>
        public List<GameObject> AnimateFirework(DropType fireworkType, SquarePosition position, Action<int, int> onStep, Action<int, int> onEnd, Action onComplete = null)
        {
            var level = LevelManager.Instance.currentLevel;
            int span = fireworkType == DropType.FireworkVertical ? level.height : level.width;
            var axis = fireworkType == DropType.FireworkVertical ? Vector3.up : Vector3.right;
            Vector3 start = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);

            var rockets = new List<GameObject>();
            foreach (int side in new[] { -1, 1 })
            {
                var rocket = Spawn(fireworkEffectPrefab, position);
                rocket.transform.rotation = LineRotation(fireworkType, side);
                rocket.transform.DOMove(start + axis * side * span, span * fireworkStepTime).SetEase(Ease.Linear).SetTarget(rocket.transform);
                rockets.Add(rocket);
            }

            // The hits run one fireworkStepTime apart; each square settles fireworkSettleTime after
            // its hit.
            var hits = DOTween.Sequence().AppendCallback(() => onStep(0, 1));
            var settles = DOTween.Sequence().AppendInterval(fireworkSettleTime).AppendCallback(() => onEnd(0, 1));
            for (int index = 1; index <= span; index++)
            {
                int step = index;
                hits.AppendInterval(fireworkStepTime).AppendCallback(() => { onStep(-step, -1); onStep(step, 1); });
                settles.AppendInterval(fireworkStepTime).AppendCallback(() => { onEnd(-step, -1); onEnd(step, 1); });
            }

            var key = Track("Firework");
            settles.OnComplete(() =>
            {
                foreach (var rocket in rockets)
                {
                    Despawn(rocket);
                }

                AnimationTracker.Instance.UnregisterAnimation(key);
                onComplete?.Invoke();
            });

            return rockets;
        }

        /// <summary>
        /// A rocket stopped by an obstacle stays at that square.
        /// </summary>
        public void FailFirework(GameObject firework, SquarePosition position, DropType fireworkType, bool first)
        {
            firework.transform.DOKill();
            firework.transform.position = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
        }

        /// <summary>
        /// A plane: with takeOff the square shines, the wave (onShake) goes out with the blast
        /// around the start, then the start area and the start square fall; without it those run
        /// at once. Then the plane flies to target (twice as fast when fast), carrying the bomb or
        /// firework it was combined with, and onComplete runs on landing.
        /// </summary>
        public void AnimatePlane(SquarePosition position, SquarePosition target, bool takeOff, bool carriesBomb, bool carriesFirework, Action<ContainerShakeAwayParameters> onShake, Action step1, Action step2, Action step3, Action step4, Action onComplete, bool fast)
        {
            var plane = Spawn(planeEffectPrefab, position);
            GameObject cargo = null;
            if (carriesBomb || carriesFirework)
            {
                cargo = Spawn(carriesBomb ? bombEffectPrefab : fireworkEffectPrefab, position);
                cargo.transform.SetParent(plane.transform);
            }

            float interval = takeOff ? stepTime : 0f;
            float flightTime = fast ? planeFlightTime / 2f : planeFlightTime;
            var key = Track("Plane");
            DOTween.Sequence()
                .AppendCallback(() => step1())
                .AppendInterval(interval)
                .AppendCallback(() => { onShake(new ContainerShakeAwayParameters()); step2(); })
                .AppendInterval(interval)
                .AppendCallback(() => step3())
                .AppendInterval(interval)
                .AppendCallback(() => step4())
                .Append(plane.transform.DOMove(BoardManager.Instance.SquarePositionToRealGlobalPosition(target), flightTime).SetEase(Ease.InSine))
                .OnComplete(() =>
                {
                    if (cargo != null)
                    {
                        Despawn(cargo);
                    }

                    Despawn(plane);
                    AnimationTracker.Instance.UnregisterAnimation(key);
                    onComplete();
                });
        }

        /// <summary>
        /// Two planes: the square shines, the wave goes out with the blast around position, the
        /// area falls, then onLaunch gets the delays between the planes to send (without and with
        /// the plane booster), and the end.
        /// </summary>
        public void AnimatePlanePlane(SquarePosition position, Action<ContainerShakeAwayParameters> onShake, Action step1, Action step2, Action step3, Action<float, float> onLaunch, Action onComplete)
        {
            var effect = Spawn(planeEffectPrefab, position);
            Steps("PlanePlane", effect, step1, () => { onShake(new ContainerShakeAwayParameters()); step2(); }, step3,
                () => onLaunch(planeLaunchDelay, boosterPlaneLaunchDelay), onComplete);
        }

        /// <summary>
        /// The burst where a plane lands.
        /// </summary>
        public void AnimatePlaneTargetDestroy(SquarePosition target)
        {
            var effect = Spawn(explosionEffectPrefab, target);
            Steps("PlaneTarget", effect, () => { }, () => { });
        }

        /// <summary>
        /// A rainbow charges for rainbowChargeTime, then onHit sends its trails; onComplete and
        /// onAnimationEnd follow.
        /// </summary>
        public void AnimateRainbow(SquarePosition position, Action onHit, Action onComplete, Action onAnimationEnd = null)
        {
            var effect = Spawn(rainbowEffectPrefab, position);
            var key = Track("Rainbow");
            DOTween.Sequence()
                .AppendInterval(rainbowChargeTime)
                .AppendCallback(() => onHit())
                .AppendInterval(stepTime)
                .AppendCallback(() => onComplete())
                .AppendInterval(stepTime)
                .OnComplete(() =>
                {
                    Despawn(effect);
                    AnimationTracker.Instance.UnregisterAnimation(key);
                    onAnimationEnd?.Invoke();
                });
        }

        /// <summary>
        /// Two rainbows merge into secondary and charge; onComplete sweeps the board,
        /// onAnimationEnd follows.
        /// </summary>
        public void AnimateRainbowRainbow(SquarePosition primary, SquarePosition secondary, Action onComplete, Action onAnimationEnd = null)
        {
            var effect = Spawn(rainbowEffectPrefab, primary);
            effect.transform.DOMove(BoardManager.Instance.SquarePositionToRealGlobalPosition(secondary), rainbowChargeTime).SetTarget(effect.transform);
            var key = Track("RainbowRainbow");
            DOTween.Sequence()
                .AppendInterval(rainbowChargeTime)
                .AppendCallback(() => onComplete())
                .AppendInterval(stepTime)
                .OnComplete(() =>
                {
                    Despawn(effect);
                    AnimationTracker.Instance.UnregisterAnimation(key);
                    onAnimationEnd?.Invoke();
                });
        }

        /// <summary>
        /// A trail flies from the rainbow to target at rainbowTrailSpeed; onComplete runs when it
        /// arrives.
        /// </summary>
        public void AnimateRainbowTrail(SquarePosition position, SquarePosition target, Action onComplete)
        {
            Trail(position, target, rainbowTrailSpeed, onComplete);
        }

        public void AnimateRainbowTrailFast(SquarePosition position, SquarePosition target, Action onComplete)
        {
            Trail(position, target, rainbowTrailSpeed * 2f, onComplete);
        }

        private void Trail(SquarePosition position, SquarePosition target, float speed, Action onComplete)
        {
            var trail = Spawn(rainbowTrailPrefab, position);
            var key = Track("RainbowTrail");
            float duration = Mathf.Max(position.EuclideanDistanceTo(target), 1f) / speed;
            trail.transform.DOMove(BoardManager.Instance.SquarePositionToRealGlobalPosition(target), duration).SetEase(Ease.InSine).OnComplete(() =>
            {
                Despawn(trail);
                AnimationTracker.Instance.UnregisterAnimation(key);
                onComplete();
            });
        }

        /// <summary>
        /// Runs the steps stepTime apart, the first on the next frame, then puts the effect away.
        /// </summary>
        private void Steps(string label, GameObject effect, params Action[] steps)
        {
            var key = Track(label);
            var sequence = DOTween.Sequence();
            for (int i = 0; i < steps.Length; i++)
            {
                var step = steps[i];
                if (i > 0)
                {
                    sequence.AppendInterval(stepTime);
                }

                sequence.AppendCallback(() => step());
            }

            sequence.OnComplete(() =>
            {
                Despawn(effect);
                AnimationTracker.Instance.UnregisterAnimation(key);
            });
        }

        private string Track(string label)
        {
            animationCount++;
            return AnimationTracker.Instance.RegisterAnimation("PowerUpAnimation " + animationCount + " " + label);
        }

        private GameObject Spawn(GameObject prefab, SquarePosition position)
        {
            var effect = TrashMan.spawn(prefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            effect.transform.SetParent(BoardManager.Instance.animationsRoot);
            return effect;
        }

        private void Despawn(GameObject effect)
        {
            effect.transform.DOKill();
            effect.transform.localScale = Vector3.one;
            TrashMan.despawn(effect);
        }

        /// <summary>
        /// Effects are drawn pointing right; a vertical line turns them up, and the negative side
        /// turns them around.
        /// </summary>
        private static Quaternion LineRotation(DropType fireworkType, int side)
        {
            float angle = fireworkType == DropType.FireworkVertical ? 90f : 0f;
            return Quaternion.Euler(0f, 0f, side < 0 ? angle + 180f : angle);
        }
    }
}
