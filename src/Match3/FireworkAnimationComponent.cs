/*
 * Turns animation-reported indexes into calls on two registered callbacks, one for destroying and
 * one for gravity checks. Each call passes the index multiplied by the current direction, together
 * with the direction itself, which RevertIndexes flips. Once the animation has reported some
 * indexes by hand, the auto-start methods measure the frame gap since the last report, and a
 * coroutine continues the count up to 30 at that pace. If the object is disabled after auto mode
 * has begun, OnDisable sends the remaining indexes at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SgLib;
using UnityEngine;

namespace Match3
{
    public class FireworkAnimationComponent : AnimationCompleteComponent
    {
        System.Action<int, int> destroyPhaseEvent;
        System.Action<int, int> gravityCheckPhaseEvent;

        /// <summary>
        /// Cleared by Reset so earlier trail points are dropped.
        /// </summary>
        public List<TrailRenderer> trailRenderers;

        /// <summary>
        /// Hidden by FailFirework and restored by Reset.
        /// </summary>
        public List<SpriteRenderer> spritesToDisable;
        public List<ParticleSystem> particlesToDisable;
        public List<TrailRenderer> trailsToDisable;

        /// <summary>
        /// Frame and index of the last manual destroy report, used to derive the auto-destroy pace.
        /// </summary>
        private int lastDestroyPhaseFrame;
        private int lastDestroyIndex;
        private int destroyDiff;
        private Coroutine autoDestroyCoroutine;

        private int lastGravityCheckPhaseFrame;
        private int lastGravityCheckIndex;
        private int gravityCheckDiff;
        private Coroutine autoGravityCheckCoroutine;

        /// <summary>
        /// Direction sign, 1 or -1; every index sent to a callback is multiplied by it.
        /// </summary>
        private int dir = 1;

        public void FailFirework()
        {
            foreach (var item in spritesToDisable)
            {
                item.enabled = false;
            }

            foreach (var item in particlesToDisable)
            {
                var emission = item.emission;
                emission.enabled = false;
            }

            foreach (var item in trailsToDisable)
            {
                item.gameObject.SetActive(false);
            }
        }

        public void Reset()
        {
            foreach (var item in trailRenderers)
            {
                item.Clear();
            }

            foreach (var item in spritesToDisable)
            {
                item.enabled = true;
            }

            foreach (var item in particlesToDisable)
            {
                var emission = item.emission;
                emission.enabled = true;
            }

            foreach (var item in trailsToDisable)
            {
                item.gameObject.SetActive(true);
            }
        }

        public override void ClearEvents()
        {
            base.ClearEvents();

            destroyPhaseEvent = null;
            gravityCheckPhaseEvent = null;
            // Direction returns to forward whenever events are cleared, including on each enable.
            dir = 1;
        }

        public void RevertIndexes()
        {
            dir *= -1;
        }

        public void RegisterDestroyPhaseEvent(System.Action<int, int> destroyPhaseEvent)
        {
            this.destroyPhaseEvent = destroyPhaseEvent;
        }

        public void OnDestroyPhase(int index)
        {
            this.lastDestroyPhaseFrame = UnityEngine.Time.frameCount;
            this.lastDestroyIndex = index;
            // Example: after one RevertIndexes, OnDestroyPhase(4) calls the callback with (-4,
            // -1).
            destroyPhaseEvent(index * dir, dir);
        }

        public void OnStartAutoDestroy()
        {
            // Frames since the last manual report; a report at frame 120 and this call at frame
            // 123 give 3, so AutoDestroy advances one index per 3-frame wait.
            this.destroyDiff = Time.frameCount - lastDestroyPhaseFrame;
            autoDestroyCoroutine = StartCoroutine(AutoDestroy());
        }

        IEnumerator AutoDestroy()
        {
            // Continues from the last reported index: from 27 it sends 28, 29 and 30, and from 30
            // or above it sends nothing.
            while (lastDestroyIndex < 30)
            {
                this.lastDestroyIndex++;
                destroyPhaseEvent(lastDestroyIndex * dir, dir);

                // When the gap is 0, because both calls came in the same frame, nothing is yielded
                // and all remaining indexes up to 30 fire within this frame.
                if (destroyDiff > 0)
                {
                    yield return new WaitForFrame(destroyDiff);
                }
            }
        }

        public void RegisterGravityCheckPhaseEvent(System.Action<int, int> gravityCheckPhaseEvent)
        {
            this.gravityCheckPhaseEvent = gravityCheckPhaseEvent;
        }

        public void OnGravityCheckPhase(int index)
        {
            this.lastGravityCheckPhaseFrame = UnityEngine.Time.frameCount;
            this.lastGravityCheckIndex = index;
            gravityCheckPhaseEvent(index * dir, dir);
        }

        public void OnStartAutoGravityCheck()
        {
            this.gravityCheckDiff = Time.frameCount - lastGravityCheckPhaseFrame;
            autoGravityCheckCoroutine = StartCoroutine(AutoGravityCheck());
        }

        IEnumerator AutoGravityCheck()
        {
            while (lastGravityCheckIndex < 30)
            {
                this.lastGravityCheckIndex++;
                gravityCheckPhaseEvent(lastGravityCheckIndex * dir, dir);

                if (gravityCheckDiff > 0)
                {
                    yield return new WaitForFrame(gravityCheckDiff);
                }
            }
        }

        void OnDisable()
        {
            // Runs only if auto mode was started. The base OnAnimationComplete stops coroutines
            // without nulling this field, so the catch-up below still runs after completion.
            if (autoDestroyCoroutine != null)
            {
                StopCoroutine(autoDestroyCoroutine);
                autoDestroyCoroutine = null;

                // Sends every remaining index synchronously, so the callback still reaches 30 when
                // the object is disabled mid-sweep.
                while (lastDestroyIndex < 30)
                {
                    this.lastDestroyIndex++;
                    destroyPhaseEvent(lastDestroyIndex * dir, dir);
                }
            }

            if (autoGravityCheckCoroutine != null)
            {
                StopCoroutine(autoGravityCheckCoroutine);
                autoGravityCheckCoroutine = null;

                while (lastGravityCheckIndex < 30)
                {
                    this.lastGravityCheckIndex++;
                    gravityCheckPhaseEvent(lastGravityCheckIndex * dir, dir);
                }
            }
        }
    }
}
