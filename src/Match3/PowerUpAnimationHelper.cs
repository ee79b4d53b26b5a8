using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Spawns the power-up effect prefabs and registers the consumers' stage callbacks on their
    /// components' events; the prefab's animator clip fires them by keyframe events, in the clip's
    /// order and at its times. The callbacks carry the game logic (hits, locks, gravity); the
    /// effects are only what the player sees. Each animation keeps the AnimationTracker busy until
    /// its last callback ran.
    /// </summary>
    [Serializable]
    public class PowerUpAnimationHelper
    {
        public GameObject bombEffectPrefab;
        public GameObject bombBombEffectPrefab;
        public GameObject bombFireworkEffectPrefab;
        public GameObject fireworkEffectPrefab;
        public GameObject fireworkFireworkEffectPrefab;
        /// <summary>
        /// Plays "TakeOff" (a plane fired on its square), "Fly" (a plane launched by a combo: the
        /// stages before the take-off run at once) or "PlanePlane".
        /// </summary>
        public GameObject planeEffectPrefab;
        /// <summary>
        /// Plays "Rainbow" or "RainbowRainbow".
        /// </summary>
        public GameObject rainbowEffectPrefab;
        public GameObject rainbowTrailPrefab;
        public GameObject explosionEffectPrefab;

        [NonSerialized]
        private int animationCount;

        /// <summary>
        /// Bomb: the square shines (step1), the wave (onShake) goes out with the first ring
        /// (step2), then the second ring (step3), the third ring's shake (step4), the fall (step5)
        /// and the end.
        /// </summary>
        public void AnimateBomb(SquarePosition position, Action<ContainerShakeAwayParameters> onShake, Action step1, Action step2, Action step3, Action step4, Action step5, Action onComplete)
        {
            var bomb = Spawn<BombAnimationComponent>(bombEffectPrefab, position);
            bomb.RegisterStartSelfSquareShineEvent(step1);
            bomb.RegisterStartWaveEvent(onShake);
            bomb.RegisterFirstDestroyPhaseEvent(step2);
            bomb.RegisterSecondDestroyPhaseEvent(step3);
            bomb.RegisterThirdPhaseEvent(step4);
            bomb.RegisterStartFallEvent(step5);
            Complete(bomb, "Bomb", onComplete);
        }

        /// <summary>
        /// Two bombs: they pull together (onShakeClose), the square shines (step1), the wave
        /// (onShakeAway) goes out with the first ring (step2), then the second and third rings,
        /// the fourth ring's shake, the fall (step6) and the end.
        /// </summary>
        public void AnimateBombBomb(SquarePosition position, SquarePosition direction, Action<ContainerShakeAwayParameters> onShakeClose, Action<ContainerShakeAwayParameters> onShakeAway, Action step1, Action step2, Action step3, Action step4, Action step5, Action step6, Action onComplete)
        {
            var bombs = Spawn<BombBombAnimationComponent>(bombBombEffectPrefab, position);
            bombs.RegisterStartWaveCloseEvent(onShakeClose);
            bombs.RegisterStartSelfSquareShineEvent(step1);
            bombs.GetComponent<BombBombAnimationShakeAwayComponent>().RegisterStartWaveAwayEvent(onShakeAway);
            bombs.RegisterFirstDestroyPhaseEvent(step2);
            bombs.RegisterSecondDestroyPhaseEvent(step3);
            bombs.RegisterThirdDestroyPhaseEvent(step4);
            bombs.RegisterFourthShakePhaseEvent(step5);
            bombs.RegisterStartFallEvent(step6);
            Complete(bombs, "BombBomb", onComplete);
        }

        /// <summary>
        /// Bomb with firework: the centre row (step1), the rows above and below (step2), the
        /// centre column (step3), the columns beside it (step4), then the end.
        /// </summary>
        public void AnimateComboBombFirework(SquarePosition position, SquarePosition direction, Action step1, Action step2, Action step3, Action step4, Action onComplete)
        {
            var combo = Spawn<BombFireworkAnimationComponent>(bombFireworkEffectPrefab, position);
            combo.RegisterHorizontalFireworkPrimaryEvent(step1);
            combo.RegisterHorizontalFireworkSecondaryEvent(step2);
            combo.RegisterVerticalFireworkPrimaryEvent(step3);
            combo.RegisterVerticalFireworkSecondaryEvent(step4);
            Complete(combo, "BombFirework", onComplete);
        }

        /// <summary>
        /// Two fireworks meet at secondary; onComplete fires the lines, onAnimationEnd follows.
        /// </summary>
        public void AnimateFireworkFirework(SquarePosition primary, SquarePosition secondary, Action onComplete, Action onAnimationEnd = null)
        {
            var fireworks = Spawn<FireworkFireworkAnimationComponent>(fireworkFireworkEffectPrefab, secondary);
            fireworks.RotateParticles(primary.col == secondary.col ? 90 : 0);
            fireworks.RegisterStartFireworksEvent(onComplete);
            Complete(fireworks, "FireworkFirework", onAnimationEnd);
        }

        /// <summary>
        /// A flash where a firework power-up goes off, turned along its line; it puts itself away.
        /// </summary>
        public void AnimateFireworkPowerUpEffect(DropType fireworkType, SquarePosition position)
        {
            Spawn<ParticleSystemDespawner>(explosionEffectPrefab, position).transform.rotation = LineRotation(fireworkType, 1);
        }

        /// <summary>
        /// Two rockets leave position in opposite directions along the line; the first returned
        /// rocket flies to the negative side (left or down, its indexes reverted), the second to
        /// the positive side. Each rocket's clip calls onStep(index, direction) as it reaches the
        /// square index steps away and onEnd(index, direction) as the square settles, from index 0
        /// on, then its own coroutines go on to index 30 at the pace of the clip's last steps. The
        /// centre square (index 0) is the positive rocket's only. A rocket put away at the end of
        /// its clip runs the steps left at once.
        /// </summary>
        public List<GameObject> AnimateFirework(DropType fireworkType, SquarePosition position, Action<int, int> onStep, Action<int, int> onEnd, Action onComplete = null)
        {
            var key = Track("Firework");
            var rockets = new List<GameObject>();
            int running = 2;
            foreach (int side in new[] { -1, 1 })
            {
                var rocket = Spawn<FireworkAnimationComponent>(fireworkEffectPrefab, position);
                rocket.Reset();
                rocket.transform.rotation = LineRotation(fireworkType, side);
                if (side < 0)
                {
                    rocket.RevertIndexes();
                }

                rocket.RegisterDestroyPhaseEvent((index, direction) => { if (index != 0 || side > 0) onStep(index, direction); });
                rocket.RegisterGravityCheckPhaseEvent((index, direction) => { if (index != 0 || side > 0) onEnd(index, direction); });
                rocket.RegisterAnimationCompleteEvent(() =>
                {
                    Despawn(rocket.gameObject);
                    if (--running == 0)
                    {
                        AnimationTracker.Instance.UnregisterAnimation(key);
                        onComplete?.Invoke();
                    }
                });
                rockets.Add(rocket.gameObject);
            }

            return rockets;
        }

        /// <summary>
        /// A rocket stopped by an obstacle hides; its clip goes on calling the steps.
        /// </summary>
        public void FailFirework(GameObject firework, SquarePosition position, DropType fireworkType, bool first)
        {
            firework.GetComponent<FireworkAnimationComponent>().FailFirework();
        }

        /// <summary>
        /// A plane: with takeOff the square shines (step1), the wave (onShake) goes out with the
        /// blast around the start (step2), the start area falls (step3) and the plane takes off
        /// (step4: the start square falls); without it those run at once. The plane then flies to
        /// target at its speed (twice as fast when fast), showing the bomb or firework it carries,
        /// and onComplete runs on landing.
        /// </summary>
        public void AnimatePlane(SquarePosition position, SquarePosition target, bool takeOff, bool carriesBomb, bool carriesFirework, Action<ContainerShakeAwayParameters> onShake, Action step1, Action step2, Action step3, Action step4, Action onComplete, bool fast)
        {
            var plane = Spawn<PlaneAnimationComponent>(planeEffectPrefab, position);
            if (carriesBomb)
            {
                plane.SetBombSprite();
            }
            else if (carriesFirework)
            {
                plane.SetFireworkSprite();
            }
            else
            {
                plane.SetDefaultSprite();
            }

            var key = Track("Plane");
            plane.RegisterStartSelfSquareShineEvent(step1);
            plane.RegisterStartWaveEvent(onShake);
            plane.RegisterStartDestroyEvent(step2);
            plane.RegisterStartFallEvent(step3);
            plane.RegisterTakeOffEvent(() =>
            {
                step4();
                Vector3 landing = BoardManager.Instance.SquarePositionToRealGlobalPosition(target);
                float speed = fast ? plane.speed * 2f : plane.speed;
                plane.transform.DOMove(landing, Vector3.Distance(plane.transform.position, landing) / speed).SetEase(plane.curveEaseType).OnComplete(() =>
                {
                    Despawn(plane.gameObject);
                    AnimationTracker.Instance.UnregisterAnimation(key);
                    onComplete();
                });
            });
            plane.GetComponent<Animator>().Play(takeOff ? "TakeOff" : "Fly");
        }

        /// <summary>
        /// Two planes: the square shines (step1), the wave goes out with the blast around position
        /// (step2), the area falls (step3), then at the take-off onLaunch gets the delays between
        /// the planes to send (without and with the plane booster), and the end.
        /// </summary>
        public void AnimatePlanePlane(SquarePosition position, Action<ContainerShakeAwayParameters> onShake, Action step1, Action step2, Action step3, Action<float, float> onLaunch, Action onComplete)
        {
            var planes = Spawn<PlaneAnimationComponent>(planeEffectPrefab, position);
            planes.RegisterStartSelfSquareShineEvent(step1);
            planes.RegisterStartWaveEvent(onShake);
            planes.RegisterStartDestroyEvent(step2);
            planes.RegisterStartFallEvent(step3);
            planes.RegisterTakeOffEvent(() => onLaunch(planes.ComboNormalDelayBetween, planes.ComboBoosterDelayBetween));
            Complete(planes, "PlanePlane", onComplete);
            planes.GetComponent<Animator>().Play("PlanePlane");
        }

        /// <summary>
        /// The burst where a plane lands; it puts itself away.
        /// </summary>
        public void AnimatePlaneTargetDestroy(SquarePosition target)
        {
            Spawn<ParticleSystemDespawner>(explosionEffectPrefab, target);
        }

        /// <summary>
        /// A rainbow charges, then at its destroy phase onHit sends its trails; onComplete and
        /// onAnimationEnd follow at the end of its clip.
        /// </summary>
        public void AnimateRainbow(SquarePosition position, Action onHit, Action onComplete, Action onAnimationEnd = null)
        {
            var rainbow = Spawn<RainbowRainbowAnimationComponent>(rainbowEffectPrefab, position);
            rainbow.RegisterDestroyPhaseEvent(onHit);
            Complete(rainbow, "Rainbow", () =>
            {
                onComplete();
                onAnimationEnd?.Invoke();
            });
            rainbow.GetComponent<Animator>().Play("Rainbow");
        }

        /// <summary>
        /// Two rainbows merge at secondary, turned along the swap, and charge; at the destroy phase
        /// onComplete sweeps the board, onAnimationEnd follows at the end of the clip.
        /// </summary>
        public void AnimateRainbowRainbow(SquarePosition primary, SquarePosition secondary, Action onComplete, Action onAnimationEnd = null)
        {
            var rainbows = Spawn<RainbowRainbowAnimationComponent>(rainbowEffectPrefab, secondary);
            rainbows.RotateSprites(primary.col == secondary.col ? 90 : 0);
            rainbows.RegisterDestroyPhaseEvent(onComplete);
            Complete(rainbows, "RainbowRainbow", onAnimationEnd);
            rainbows.GetComponent<Animator>().Play("RainbowRainbow");
        }

        /// <summary>
        /// A trail leaves the rainbow after its random delay and flies to target at its velocity;
        /// onComplete runs when it arrives, and the trail is put away its destroy delay later.
        /// </summary>
        public void AnimateRainbowTrail(SquarePosition position, SquarePosition target, Action onComplete)
        {
            Trail(position, target, 1f, onComplete);
        }

        /// <summary>
        /// The same at twice the velocity (the rainbow hammer).
        /// </summary>
        public void AnimateRainbowTrailFast(SquarePosition position, SquarePosition target, Action onComplete)
        {
            Trail(position, target, 2f, onComplete);
        }

        private void Trail(SquarePosition position, SquarePosition target, float speedUp, Action onComplete)
        {
            var trail = Spawn<RainbowTrailAnimationComponent>(rainbowTrailPrefab, position);
            var key = Track("RainbowTrail");
            Vector3 end = BoardManager.Instance.SquarePositionToRealGlobalPosition(target);
            float duration = Vector3.Distance(trail.transform.position, end) / (trail.trailVelocity * speedUp);
            DOTween.Sequence()
                .AppendInterval(UnityEngine.Random.Range(trail.randomDelayMin, trail.randomDelayMax))
                .Append(trail.transform.DOMove(end, duration).SetEase(Ease.InSine))
                .AppendCallback(() =>
                {
                    AnimationTracker.Instance.UnregisterAnimation(key);
                    onComplete();
                })
                .AppendInterval(trail.destroyDelay)
                .OnComplete(() => Despawn(trail.gameObject))
                .SetTarget(trail.transform);
        }

        /// <summary>
        /// Keeps the tracker busy until the effect's clip ends; then the effect is put away and
        /// onComplete runs.
        /// </summary>
        private void Complete(AnimationCompleteComponent effect, string label, Action onComplete)
        {
            var key = Track(label);
            effect.RegisterAnimationCompleteEvent(() =>
            {
                Despawn(effect.gameObject);
                AnimationTracker.Instance.UnregisterAnimation(key);
                onComplete?.Invoke();
            });
        }

        private string Track(string label)
        {
            animationCount++;
            return AnimationTracker.Instance.RegisterAnimation("PowerUpAnimation " + animationCount + " " + label);
        }

        private static T Spawn<T>(GameObject prefab, SquarePosition position) where T : Component
        {
            var effect = TrashMan.spawn(prefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            effect.transform.SetParent(BoardManager.Instance.animationsRoot);
            return effect.GetComponent<T>();
        }

        private void Despawn(GameObject effect)
        {
            effect.transform.DOKill();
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
