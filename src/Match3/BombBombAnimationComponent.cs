/*
 * Relays the bomb-on-bomb animation's moments to registered callbacks: three destroy phases, a
 * shake phase, fall start, self-square shine and a closing wave. Each Register method stores a
 * single delegate, overwriting any earlier one, and the matching On method invokes it directly.
 * OnStartWaveClose copies the inspector's wave-close settings into a new
 * ContainerShakeAwayParameters before calling its callback. ClearEvents, run by the base OnEnable,
 * resets all of them together with the completion callback, so callers must register after
 * enabling.
 */
using System;
using UnityEngine;
using DG;
using DG.Tweening;

namespace Match3
{
    public class BombBombAnimationComponent : AnimationCompleteComponent
    {
  	    /// <summary>
  	    /// Each slot holds one delegate; registering again replaces the previous handler instead of
  	    /// adding to it.
  	    /// </summary>
  	    System.Action firstDestroyPhaseEvent;
  	    System.Action secondDestroyPhaseEvent;
  	    System.Action thirdDestroyPhaseEvent;
        System.Action fourthShakePhaseEvent;
        System.Action startFallEvent;
        System.Action startSelfSquareShineEvent;        
        System.Action<ContainerShakeAwayParameters> startWaveCloseEvent;

        /// <summary>
        /// Same set of settings as BombAnimationComponent and the shake-away component, with
        /// independent inspector values per component.
        /// </summary>
        [Header("Wave Close - parameters")]
        public float timeDelayParameter = 10;
        public float diffParameterA = 2.25f;
        public float diffParameterB = 2f;
        public float firstEaseTime = 0.2f;
        public Ease firstEaseType = Ease.OutBack;
        public float secondEaseTime = 0.15f;
        public Ease secondEaseType = Ease.InSine;

        public override void ClearEvents()
        {
            // Base call resets the completion callback as well.
            base.ClearEvents();

            firstDestroyPhaseEvent = null;
            secondDestroyPhaseEvent = null;
            thirdDestroyPhaseEvent = null;
            fourthShakePhaseEvent = null;
            startFallEvent = null;
            startSelfSquareShineEvent = null;
            startWaveCloseEvent = null;
        }

        public void RegisterFirstDestroyPhaseEvent(System.Action firstDestroyPhaseEvent)
        {
            this.firstDestroyPhaseEvent = firstDestroyPhaseEvent;
        }

        public void OnFirstDestroyPhase()
        {
            // Invoked without a null check, so this and every other On method here require their
            // callback to be registered first, or a NullReferenceException is thrown.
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

        public void RegisterThirdDestroyPhaseEvent(System.Action thirdDestroyPhaseEvent)
        {
            this.thirdDestroyPhaseEvent = thirdDestroyPhaseEvent;
        }

        public void OnThirdDestroyPhase()
        {
            thirdDestroyPhaseEvent();
        }

        public void RegisterFourthShakePhaseEvent(System.Action fourthShakePhaseEvent)
        {
            this.fourthShakePhaseEvent = fourthShakePhaseEvent;
        }

        public void OnFourthShakePhase()
        {
            fourthShakePhaseEvent();
        }

        public void RegisterStartFallEvent(System.Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()
        {
            startFallEvent();
        }

        public void RegisterStartWaveCloseEvent(System.Action<ContainerShakeAwayParameters> startWaveCloseEvent)
        {
            this.startWaveCloseEvent = startWaveCloseEvent;
        }

        public void OnStartWaveClose(GameObject waveParameters)
        {
            // Built anew each call from the current inspector values; with the defaults the
            // callback receives timeDelayParameter 10, diffParameterA 2.25 and diffParameterB 2,
            // with easing OutBack over 0.2 and then InSine over 0.15.
            ContainerShakeAwayParameters containerShakeAwayParameters = new ContainerShakeAwayParameters();

            containerShakeAwayParameters.timeDelayParameter = this.timeDelayParameter;
            containerShakeAwayParameters.diffParameterA = this.diffParameterA;
            containerShakeAwayParameters.diffParameterB = this.diffParameterB;
            containerShakeAwayParameters.firstEaseType = this.firstEaseType;
            containerShakeAwayParameters.firstEaseTime = this.firstEaseTime;
            containerShakeAwayParameters.secondEaseType = this.secondEaseType;
            containerShakeAwayParameters.secondEaseTime = this.secondEaseTime;        
            
            startWaveCloseEvent(containerShakeAwayParameters);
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
