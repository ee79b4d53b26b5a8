/*
 * Relays the bomb animation's phase moments to callbacks that another object registers. Each
 * Register method stores one delegate, replacing any earlier one, and the matching On method
 * invokes it. OnStartWave bundles the inspector wave settings into a new
 * ContainerShakeAwayParameters and passes it to the wave callback. ClearEvents clears every
 * callback, including the base completion one, and the base OnEnable calls it, so registrations
 * must happen after the component is enabled.
 */
using System;
using UnityEngine;
using DG;
using DG.Tweening;

namespace Match3
{
    public class BombAnimationComponent : AnimationCompleteComponent
    {
  	    /// <summary>
  	    /// One delegate per phase; each Register method assigns rather than combines, so only the
  	    /// latest handler is kept.
  	    /// </summary>
  	    System.Action firstDestroyPhaseEvent;
  	    System.Action secondDestroyPhaseEvent;
  	    System.Action thirdPhaseEvent;
        System.Action startFallEvent;
        System.Action startSelfSquareShineEvent;        
        System.Action<ContainerShakeAwayParameters> startWaveEvent;

        /// <summary>
        /// Wave settings edited in the inspector and copied field by field into
        /// ContainerShakeAwayParameters by OnStartWave.
        /// </summary>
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
            // Keeps the base completion callback cleared too.
            base.ClearEvents();

            firstDestroyPhaseEvent = null;
            secondDestroyPhaseEvent = null;
            thirdPhaseEvent = null;
            startFallEvent = null;
            startSelfSquareShineEvent = null;
            startWaveEvent = null;
        }

        public void RegisterFirstDestroyPhaseEvent(System.Action firstDestroyPhaseEvent)
        {
            this.firstDestroyPhaseEvent = firstDestroyPhaseEvent;
        }

        public void OnFirstDestroyPhase()
        {
            // No null check: calling this before RegisterFirstDestroyPhaseEvent throws a
            // NullReferenceException, and the same holds for every other On method here.
            firstDestroyPhaseEvent();
        }

        public void RegisterSecondDestroyPhaseEvent(System.Action secondDestroyPhaseEvent)
        {
            this.secondDestroyPhaseEvent = secondDestroyPhaseEvent;
        }

        public void OnSecondDestroyPhase()
        {
            secondDestroyPhaseEvent();
        }

        public void RegisterThirdPhaseEvent(System.Action thirdPhaseEvent)
        {
            this.thirdPhaseEvent = thirdPhaseEvent;
        }

        public void OnThirdPhase()
        {
            thirdPhaseEvent();
        }

        public void RegisterStartFallEvent(System.Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()
        {
            startFallEvent();
        }

        public void RegisterStartWaveEvent(System.Action<ContainerShakeAwayParameters> startWaveEvent)
        {
            this.startWaveEvent = startWaveEvent;
        }

        public void OnStartWave(GameObject waveParameters)
        {
            // A fresh object per call, so the callback gets the values current at this moment.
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
            startSelfSquareShineEvent();
        }
    }
}
