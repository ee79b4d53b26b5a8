/*
 * Relays the plane animation's moments (take-off, destroy, fall, self-square shine and wave) to
 * callbacks registered by another object. It also holds the plane's inspector settings: top
 * sprites, eight flight paths, speed, easing, combo delays and wave parameters. Each Register
 * method keeps one delegate, replacing any earlier one, and the On methods invoke them; only
 * OnStartSelfSquareShine tolerates a missing handler. OnStartWave copies the wave settings into a
 * new ContainerShakeAwayParameters for its callback. ClearEvents, run from the base OnEnable,
 * resets every callback, so registration must follow enabling.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class PlaneAnimationComponent : AnimationCompleteComponent
    {
        /// <summary>
        /// Single-delegate slots; registering twice keeps only the latest handler.
        /// </summary>
        System.Action startFallEvent;
        System.Action startDestroyEvent;
        System.Action startSelfSquareShineEvent;
        System.Action takeOffEvent;
        System.Action<ContainerShakeAwayParameters> startWaveEvent;

        public GameObject planeObject;

        /// <summary>
        /// Swapped onto planeTopSpriteRenderer by the three sprite setters below.
        /// </summary>
        [Header("Plane Top Sprites")]
        public SpriteRenderer planeTopSpriteRenderer;
        public Sprite defaultPlaneTopSprite;
        public Sprite bombPlaneTopSprite;
        public Sprite fireworkPlaneTopSprite;

        /// <summary>
        /// One DOTweenPath per edge and corner direction; nothing in this component chooses among
        /// them.
        /// </summary>
        [Header("Paths")]
        public DOTweenPath topLeftPath;
        public DOTweenPath topRightPath;
        public DOTweenPath bottomLeftPath;
        public DOTweenPath bottomRightPath;
        public DOTweenPath topPath;
        public DOTweenPath leftPath;
        public DOTweenPath rightPath;
        public DOTweenPath bottomPath;

        [Header("Plane parameters")]
        public float speed = 10.0f;
        public Ease curveEaseType = Ease.InSine;
        public float ComboNormalDelayBetween = 0.25f;
        public float ComboBoosterDelayBetween = 0.15f;

        [Header("Wave parameters")]
        public float timeDelayParameter = 10;
        public float diffParameterA = 2.25f;
        public float diffParameterB = 2f;
        public float firstEaseTime = 0.2f;
        public Ease firstEaseType = Ease.OutBack;
        public float secondEaseTime = 0.15f;
        public Ease secondEaseType = Ease.InSine;

        public override void ClearEvents()
        {
            // Base call clears the completion callback too.
            base.ClearEvents();

            startFallEvent = null;
            startDestroyEvent = null;
            startSelfSquareShineEvent = null;
            takeOffEvent = null;
            startWaveEvent = null;
        }

        public void RegisterStartFallEvent(System.Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()
        {
            // No null check here or in OnStartDestroy, OnTakeOff and OnStartWave: an unregistered
            // callback throws a NullReferenceException.
            startFallEvent();
        }

        public void RegisterStartDestroyEvent(System.Action startDestroyEvent)
        {
            this.startDestroyEvent = startDestroyEvent;
        }

        public void OnStartDestroy()
        {
            startDestroyEvent();
        }

        public void RegisterTakeOffEvent(System.Action takeOffEvent)
        {
            this.takeOffEvent = takeOffEvent;
        }

        public void OnTakeOff()
        {
            takeOffEvent();
        }

        public void RegisterStartWaveEvent(System.Action<ContainerShakeAwayParameters> startWaveEvent)
        {
            this.startWaveEvent = startWaveEvent;
        }

        public void OnStartWave(GameObject waveParameters)
        {
            // A new parameter object per call carries copies of the current field values, so later
            // edits to these fields do not change one already handed over.
            ContainerShakeAwayParameters containerShakeAwayParameters = new ContainerShakeAwayParameters();

            containerShakeAwayParameters.timeDelayParameter = this.timeDelayParameter;
            containerShakeAwayParameters.diffParameterA = this.diffParameterA;
            containerShakeAwayParameters.diffParameterB = this.diffParameterB;
            containerShakeAwayParameters.firstEaseType = this.firstEaseType;
            containerShakeAwayParameters.firstEaseTime = this.firstEaseTime;
            containerShakeAwayParameters.secondEaseType = this.secondEaseType;
            containerShakeAwayParameters.secondEaseTime = this.secondEaseTime;

            startWaveEvent(containerShakeAwayParameters);
        }

        public void RegisterStartSelfSquareShineEvent(System.Action startSelfSquareShineEvent)
        {
            this.startSelfSquareShineEvent = startSelfSquareShineEvent;
        }

        public void OnStartSelfSquareShine()
        {
            // Unlike the other On methods, a missing shine handler is simply skipped.
            if (startSelfSquareShineEvent != null)
            {
                startSelfSquareShineEvent();
            }
        }

        public void SetDefaultSprite()
        {
            // The sprite setters need planeTopSpriteRenderer assigned; they only swap the sprite
            // shown.
            planeTopSpriteRenderer.sprite = defaultPlaneTopSprite;
        }

        public void SetBombSprite()
        {
            planeTopSpriteRenderer.sprite = bombPlaneTopSprite;
        }

        public void SetFireworkSprite()
        {
            planeTopSpriteRenderer.sprite = fireworkPlaneTopSprite;
        }
    }
}
