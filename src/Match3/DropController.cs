/*
 * Drives the on-screen animation of one drop by playing Animator states, spawning particles
 * through TrashMan and reacting to callbacks fired by animationComponent. Every entry point begins
 * with PrepareAnimation, which first runs the pending finisher stored in
 * immediateCompleteAnimation. An interrupted animation therefore still unregisters from
 * AnimationTracker, undoes its rotation or particles and calls its caller's onComplete. Tracked
 * animations register with AnimationTracker and build such a finisher, which the complete event
 * invokes. nearEnd reaches the caller from the start-fall event or, failing that, from the
 * finisher.
 */
using FluxCore;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class DropController : MonoBehaviour
    {
        public DropView view;
        public DropModel model;
        public Animator animator;
        /// <summary>
        /// Source of the start-fall, start-move and complete callbacks registered below, and of the
        /// merge move ease and duration.
        /// </summary>
        public DropAnimationComponent animationComponent;

        [Header("Particle prefabs")]
        public GameObject dropDestroyParticle;
        public GameObject dropRainbowDestroyParticle;
        public GameObject dropMergeParticle;

        /// <summary>
        /// Animator of the rainbow particle spawned by AnimateRainbowDestroyIdle; it stays set
        /// until AnimateRainbowDestroyStop's finisher, ResetAnimation or Clear removes it.
        /// </summary>
        Animator activeRainbowDestroyParticleAnimator;

        /// <summary>
        /// Finisher of the current tracked animation, or null when none is pending. Each finisher
        /// sets this back to null first, so a later PrepareAnimation or Clear does not run the same
        /// finisher twice.
        /// </summary>
        protected System.Action immediateCompleteAnimation;

        /// <summary>
        /// Binds a new model and refreshes the view; ResetAnimation then flushes any animation
        /// still pending for the previous model and returns to Idle.
        /// </summary>
        public void SetDrop(DropModel model)
        {
            this.model = model;
            view.SetDropType(model);
            ResetAnimation();
        }

        /// <summary>
        /// Removes the drop without an animation: the view is hidden at once, nearEnd fires after
        /// 0.05 s, and the finisher runs after 0.5 s unless something has already run it.
        /// </summary>
        public void ImmediateDestroy(System.Action nearEnd, System.Action onComplete)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "ImmediateDestroy");

            //
            // It is in order to animate the falling iff they don't destroy immediately.
            // Previously, a new drop triggers when it replace to the old drop in the BoardModel.
            // So, we used to wait 1 frame for that new drop to be able to animate.
            // 
            // Now, because the drops come out together from random generator, we cannot let them 
            // brawl in the BoardController anymore.
            //

            //
            // Animation timing. Precise the end of the current animation.
            //
            TweenCallback action = delegate
            {
                nearEnd();
            };
            // This timer is not tied to the finisher, so nearEnd still fires 0.05 s later even if
            // the finisher has already run.
            DOTween.Sequence()
                .AppendInterval(0.05f)
                .OnComplete(action);

            // Only the view child is deactivated; the controller's own GameObject stays active.
            view.gameObject.SetActive(false);

            immediateCompleteAnimation = delegate
            {
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                onComplete();
            };

            //
            // Animation timing. Precise the end of the current animation.
            //
            var finisher = immediateCompleteAnimation;
            // Runs the finisher only if it is still the one created here. If it already ran, the
            // field is null; if a newer animation started, the field holds a different delegate.
            // In both cases the 0.5 s timer does nothing.
            TweenCallback completeAction = delegate
            {
                if (immediateCompleteAnimation == finisher)
                {
                    immediateCompleteAnimation();
                }
            };
            DOTween.Sequence()
                .AppendInterval(0.5f)
                .OnComplete(completeAction);
        }

        /// <summary>
        /// Plays Destroy, optionally with a particle coloured for model.type. nearEnd fires on the
        /// start-fall event, or from the finisher if that event never came; onComplete fires on the
        /// complete event.
        /// </summary>
        public void AnimateDestroy(bool enableParticles, System.Action nearEnd, System.Action onComplete)
        {
            PrepareAnimation();
            PlayAnimation("Destroy");
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateDestroy");

            GameObject destroyParticle = null;
            if (enableParticles)
            {
                // The particle is parented to animationsRoot rather than to the drop, so the
                // transform resets PrepareAnimation makes on the drop do not move it.
                destroyParticle = TrashMan.spawn(dropDestroyParticle, transform.position, Quaternion.identity);
                destroyParticle.transform.SetParent(BoardManager.Instance.animationsRoot);
                destroyParticle.GetComponent<DropColorParticleComponent>().SetColor(model.type);
            }

            var nearEndCalled = false;
            // Also reached from PrepareAnimation or Clear when interrupted; in that case nearEnd
            // is sent here before onComplete.
            immediateCompleteAnimation = delegate
            {
                if (!nearEndCalled)
                {
                    nearEnd();
                }
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                if (enableParticles)
                {
                    TrashMan.despawn(destroyParticle);
                }
                onComplete();
            };

            animationComponent.RegisterStartFallEvent(delegate
            {
                nearEnd();
                nearEndCalled = true;
            });

            animationComponent.RegisterAnimationCompleteEvent(delegate
            {
                immediateCompleteAnimation();
            });
        }

        /// <summary>
        /// Plays the bomb wave animation, with the drop rotated by the angle of its offset from
        /// bombPosition. Stages 1 to 3 pick the destroy state, while destroy false plays a shake
        /// and afterwards returns the drop to Idle.
        /// </summary>
        public void AnimateBombStageDestroy(int stage, bool destroy, SquarePosition bombPosition, SquarePosition position, System.Action nearEnd, System.Action onComplete)
        {
            PrepareAnimation();
            var diff = position - bombPosition;
            var angle = diff.Angle();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateBombDestroy");

            // The body turns by angle - 90 degrees and the sprites turn back by 90 - angle, so the
            // sprite art keeps its orientation. For example, an angle of 0 gives -90 on the
            // transform and +90 on the sprites, and 90 leaves both unrotated.
            transform.Rotate(0f, 0f, angle - 90);
            view.RotateSprites(90 - angle);

            // With destroy true and a stage other than 1, 2 or 3, no state is played and the
            // animator keeps its current state.
            if (destroy)
            {
                if (stage == 1)
                {
                    PlayAnimation("BombFirstStageDestroy");
                }
                else if (stage == 2)
                {
                    PlayAnimation("BombSecondStageDestroy");
                }
                else if (stage == 3)
                {
                    PlayAnimation("BombThirdStageDestroy");
                }
            }
            else
            {
                PlayAnimation("BombThirdStageShake");                
            }

            var nearEndCalled = false;
            immediateCompleteAnimation = delegate
            {
                if (!nearEndCalled)
                {
                    nearEnd();
                }
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                // Undoes the rotation applied above before handing control back to the caller.
                transform.localRotation = Quaternion.identity;
                view.RotateSprites(0);
                onComplete();

                // Dirty fix for the sleeping bomb
                if (!destroy)
                {
                    ResetAnimation();
                }
            };

            animationComponent.RegisterStartFallEvent(delegate
            {
                nearEnd();
                nearEndCalled = true;
            });

            animationComponent.RegisterAnimationCompleteEvent(delegate
            {
                immediateCompleteAnimation();
            });
        }

        public void AnimateFireworkDestroy(int diffCol, int diffRow, System.Action nearEnd, System.Action onComplete)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateFireworkDestroy");

            PlayAnimation("FireworkDestroy");
            // Rotation follows the offset: the same row with positive diffCol stays at 0, other
            // same-row cases (including diffCol 0) turn 180, positive diffRow turns 90 and
            // negative diffRow turns -90. The sprites counter-rotate each time.
            if (diffRow == 0)
            {
                // Delta Col
                if (diffCol > 0)
                {
                }
                else
                {
                    transform.Rotate(0f, 0f, 180f);
                    view.RotateSprites(-180f);
                }
            }
            else
            {
                // Delta Row
                if (diffRow > 0)
                {
                    transform.Rotate(0f, 0f, 90f);
                    view.RotateSprites(-90f);
                }
                else
                {
                    transform.Rotate(0f, 0f, -90f);
                    view.RotateSprites(90f);
                }
            }

            var nearEndCalled = false;
            immediateCompleteAnimation = delegate
            {
                if (!nearEndCalled)
                {
                    nearEnd();
                }
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                onComplete();
            };

            animationComponent.RegisterStartFallEvent(delegate
            {
                nearEnd();
                nearEndCalled = true;
            });

            animationComponent.RegisterAnimationCompleteEvent(delegate
            {
                immediateCompleteAnimation();
            });
        }

        /// <summary>
        /// Plays RainbowIdle and attaches a rainbow particle as a child of the drop so it follows
        /// it. Nothing is tracked and no finisher is set, so the particle stays until
        /// AnimateRainbowDestroyStop, ResetAnimation or Clear removes it.
        /// </summary>
        public void AnimateRainbowDestroyIdle()
        {
            PrepareAnimation();

            PlayAnimation("RainbowIdle");
            var particle = TrashMan.spawn(dropRainbowDestroyParticle, transform.position, Quaternion.identity);
            particle.transform.SetParent(transform);
            activeRainbowDestroyParticleAnimator = particle.GetComponent<Animator>();
        }

        /// <summary>
        /// Expects AnimateRainbowDestroyIdle to have run first, because it plays Stop on the
        /// particle animator stored there.
        /// </summary>
        public void AnimateRainbowDestroyStop(System.Action nearEnd, System.Action onComplete)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateRainbowDestroyStop");

            PlayAnimation("RainbowStop");
            activeRainbowDestroyParticleAnimator.Play("Stop");
            // Update(0) applies the Stop state on this frame instead of the next.
            activeRainbowDestroyParticleAnimator.Update(0f);

            var nearEndCalled = false;
            immediateCompleteAnimation = delegate
            {
                if (!nearEndCalled)
                {
                    nearEnd();
                }
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                // Here the particle is removed with Destroy, while ResetAnimation and Clear
                // despawn it through TrashMan.
                Destroy(activeRainbowDestroyParticleAnimator.gameObject);
                activeRainbowDestroyParticleAnimator = null;
                onComplete();
            };

            animationComponent.RegisterStartFallEvent(delegate
            {
                nearEnd();
                nearEndCalled = true;
            });

            animationComponent.RegisterAnimationCompleteEvent(delegate
            {
                immediateCompleteAnimation();
            });
        }

        /// <summary>
        /// Plays a birth state, Born_Generator for generator spawns. It takes no callbacks, and its
        /// finisher only unregisters and goes back to Idle.
        /// </summary>
        public void AnimateBorn(bool isGeneratorSpawn)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateBorn");

            if (isGeneratorSpawn)
            {
                PlayAnimation("Born_Generator");
            }
            else
            {
                PlayAnimation("Born");
            }

            immediateCompleteAnimation = delegate
            {
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                ResetAnimation();
            };

            animationComponent.RegisterAnimationCompleteEvent(delegate
            {
                immediateCompleteAnimation();
            });
        }

        /// <summary>
        /// Hint animations register nothing with AnimationTracker and leave no finisher, so the
        /// next PrepareAnimation simply replaces them.
        /// </summary>
        public void AnimateHintPrimary(SquarePosition from, SquarePosition to)
        {
            PrepareAnimation();
            PlayAnimation("TipPrimary");

            var diff = to - from;
                   
            // The offset picks the rotation: Right keeps 0, Left turns 180, Up 90 and Down -90,
            // with the sprites counter-rotated. Any other offset leaves the drop unrotated.
            if (diff.Equals(SquarePosition.Right))
            {
            }
            else if (diff.Equals(SquarePosition.Left))
            {
                transform.Rotate(0f, 0f, 180f);
                view.RotateSprites(-180f);
            }
            else if (diff.Equals(SquarePosition.Up))
            {
                transform.Rotate(0f, 0f, 90f);
                view.RotateSprites(-90f);
            }
            else if (diff.Equals(SquarePosition.Down))
            {
                transform.Rotate(0f, 0f, -90f);
                view.RotateSprites(90f);
            }
        }

        public void AnimateHintSecondary()
        {
            PrepareAnimation();
            PlayAnimation("TipSecondary");
        }

        public void AnimateHintTap()
        {
            PrepareAnimation();
            PlayAnimation("TipTap");
        }

        /// <summary>
        /// Merge animation: the drop and a merge particle play a state chosen from the offset
        /// between from and to. On the start-move event, both tween by the world-space distance
        /// between the two squares.
        /// </summary>
        public void AnimateCreatePowerUp(SquarePosition from, SquarePosition to, System.Action onComplete)
        {
            PrepareAnimation();
            string animationName = string.Empty;
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateCreatePowerUp");

            Vector3 originalPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(from);
            Vector3 target = BoardManager.Instance.SquarePositionToRealGlobalPosition(to);
            SquarePosition diff = to - from;

            // The particle starts at the drop's position under animationsRoot, with its rotation
            // and particle start rotation reset before the branches below turn it.
            var particleComponent = TrashMan.spawn(dropMergeParticle, transform.position, Quaternion.identity)
                                    .GetComponent<DropMergeAnimationComponent>();
            particleComponent.transform.SetParent(BoardManager.Instance.animationsRoot);
            particleComponent.transform.localRotation = Quaternion.identity;
            particleComponent.RotateParticles(0);

            // When from equals to, this is the square where the result appears: PowerUp if a
            // power-up sits there, otherwise Primary.
            if (from.Equals(to))
            {
                // Simple match result
                if (PowerUpManager.Instance.IsPowerUp(from))
                {
                    animationName = "PowerUp";
                }
                else
                {
                    animationName = "Primary";
                }
            }
            else if (diff.row == 0)
            {
                // Same row: positive col keeps 0; otherwise the drop turns 180 and the particle
                // -180, with RotateParticles(180) keeping the particle art aligned.
                animationName = "SecondaryLinear";

                // Delta Col
                if (diff.col > 0)
                {
                }
                else
                {
                    transform.Rotate(0f, 0f, 180f);
                    view.RotateSprites(-180f);

                    particleComponent.transform.Rotate(0f, 0f, -180f);
                    particleComponent.RotateParticles(180);
                }
            }
            else if (diff.col == 0)
            {
                // Same column: a row of 1 or more turns both by 90 and a negative row by -90, with
                // the sprites and particle start rotation turned the opposite way.
                animationName = "SecondaryLinear";

                // Delta Row
                if (diff.row >= 1)
                {
                    transform.Rotate(0f, 0f, 90f);
                    view.RotateSprites(-90f);

                    particleComponent.transform.Rotate(0f, 0f, 90f);
                    particleComponent.RotateParticles(-90);
                }
                else
                {
                    transform.Rotate(0f, 0f, -90f);
                    view.RotateSprites(90f);

                    particleComponent.transform.Rotate(0f, 0f, -90f);
                    particleComponent.RotateParticles(90);
                }
            }
            else
            {
                // Diagonal offsets: the drop takes a quarter turn while the particle takes a
                // 45-degree multiple. For example, col and row both positive turn the drop 90 and
                // the particle 45.
                animationName = "SecondaryCross";
                if (diff.col > 0 && diff.row > 0)        // 1 o'clock
                {
                    transform.Rotate(0f, 0f, 90f);
                    view.RotateSprites(-90f);

                    particleComponent.transform.Rotate(0f, 0f, 45f);
                    particleComponent.RotateParticles(-45);
                }
                else if (diff.col > 0 && diff.row < 0)   // 5 o'clcok
                {
                    particleComponent.transform.Rotate(0f, 0f, -45f);
                    particleComponent.RotateParticles(45);
                }
                else if (diff.col < 0 && diff.row < 0)   // 7 o'clock
                {
                    transform.Rotate(0f, 0f, -90f);
                    view.RotateSprites(90f);

                    particleComponent.transform.Rotate(0f, 0f, -135f);
                    particleComponent.RotateParticles(135);
                }
                else if (diff.col < 0 && diff.row > 0)   // 11 o'clock
                {
                    transform.Rotate(0f, 0f, 180f);
                    view.RotateSprites(-180f);

                    particleComponent.transform.Rotate(0f, 0f, 135f);
                    particleComponent.RotateParticles(-135);
                }
            }

            // Both animators restart the same named state at time 0 and are evaluated at once, so
            // they begin in step.
            PlayAnimation(animationName);
            particleComponent.animator.Play(animationName, -1, 0f);
            particleComponent.animator.Update(0f);

            var easeType = animationComponent.mergeMoveEaseType;
            var animationTime = animationComponent.mergeMoveDuration;

            // Despawns the merge particle and reports completion; unlike the destroy animations,
            // there is no nearEnd here.
            immediateCompleteAnimation = delegate
            {
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                TrashMan.despawn(particleComponent.gameObject);
                onComplete();
            };

            animationComponent.RegisterStartMoveEvent(
                delegate
                {
                    // SetRelative moves each object by target - originalPos from its current
                    // position. The drop's localPosition goes back to zero on the next
                    // PrepareAnimation.
                    transform.DOMove(target - originalPos, animationTime).SetRelative().SetEase(easeType);
                    particleComponent.transform.DOMove(target - originalPos, animationTime).SetRelative().SetEase(easeType);
                }
            );
            animationComponent.RegisterAnimationCompleteEvent(
                delegate
                {
                    immediateCompleteAnimation();
                }
            );
        }

        /// <summary>
        /// Plays the power-up appearance, PowerUpFast when isFast is set. nearEnd comes from the
        /// start-fall event or from the finisher, and the finisher returns the drop to Idle after
        /// onComplete.
        /// </summary>
        public void AnimateSpawnPowerUp(SquarePosition pos, bool isFast, System.Action nearEnd, System.Action onComplete)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateSpawnPowerUp");

            if (isFast)
            {
                PlayAnimation("PowerUpFast");
            }
            else
            {
                PlayAnimation("PowerUp");
            }

            var nearEndCalled = false;
            // Unlike the destroy finishers, this one unregisters before sending nearEnd. The
            // trailing ResetAnimation finds the field already null, so it does not re-enter this
            // finisher.
            immediateCompleteAnimation = delegate
            {
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                if (!nearEndCalled)
                {
                    nearEnd();
                }
                onComplete();
                ResetAnimation();
            };

            animationComponent.RegisterStartFallEvent(
                delegate
                {
                    nearEnd();
                    nearEndCalled = true;
                }
            );
            animationComponent.RegisterAnimationCompleteEvent(
                delegate
                {
                    immediateCompleteAnimation();
                }
            );
        }

        /// <summary>
        /// Flushes any pending animation and holds the drop in the Freeze state; nothing is
        /// tracked.
        /// </summary>
        public void FreezeAnimation()
        {
            PrepareAnimation();
            animator.enabled = true;
            animator.Play("Freeze");
            animator.Update(0f);
        }

        public void ContinueIdle()
        {
            // Only a drop whose layer 0 is in Freeze goes back to Idle; in any other state the
            // call does nothing.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Freeze"))
            {
                PrepareAnimation();
                animator.enabled = true;
                animator.Play("Idle", -1, 0.0f);
                animator.Update(0f);
            }
        }

        /// <summary>
        /// Enables the animator, snaps it to Idle and evaluates that with Update(0). It then starts
        /// the named state from its first frame and evaluates again, so the new state's first frame
        /// is applied on this frame rather than on the next update.
        /// </summary>
        public void PlayAnimation(string name)
        {
            animator.enabled = true;
            animator.Play("Idle", -1, 0f);
            animator.Update(0f);

            animator.Play(name, -1, 0f);
            animator.Update(0f);

        }

        /// <summary>
        /// Common first step of every animation. It finishes the pending animation and drops old
        /// event callbacks so they cannot reach the new one. It then returns the transform to
        /// identity rotation, unit scale and the parent's origin.
        /// </summary>
        protected void PrepareAnimation()
        {
            if (immediateCompleteAnimation != null)
            {
                immediateCompleteAnimation();
            }

            animationComponent.ClearEvents();
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;

            //
            // This is needed for interrupted animation. It is required to interrupt the drop anymation when repositioned.
            // Thus, this is needed as a preparation for animation. It only affect the sprite.
            //
            view.ResetSpriteRotations();
        }

        /// <summary>
        /// Puts the drop back into a resting Idle state and removes any rainbow particle still
        /// attached.
        /// </summary>
        public void ResetAnimation()
        {
            PrepareAnimation();
            animator.enabled = true;
            animator.Play("Idle", -1, 0f);
            animator.Update(0f);

            if (activeRainbowDestroyParticleAnimator != null)
            {
                TrashMan.despawn(activeRainbowDestroyParticleAnimator.gameObject);
                activeRainbowDestroyParticleAnimator = null;
            }
        }

        /// <summary>
        /// Teardown that leaves the animator and transform alone: it finishes the pending animation
        /// and despawns any rainbow particle.
        /// </summary>
        public void Clear()
        {
            if (immediateCompleteAnimation != null)
            {
                immediateCompleteAnimation();
            }
            if (activeRainbowDestroyParticleAnimator != null)
            {
                TrashMan.despawn(activeRainbowDestroyParticleAnimator.gameObject);
                activeRainbowDestroyParticleAnimator = null;
            }   
        }
    }
}
