/*
 * Holds the wave-away settings for the bomb-on-bomb effect and, when OnStartWaveAway is called,
 * packs them into a new ContainerShakeAwayParameters for one registered callback. It does not
 * derive from AnimationCompleteComponent, so it has no completion callback, and its own OnEnable
 * clears the single wave callback.
 */
using System;
using UnityEngine;
using DG;
using DG.Tweening;

namespace Match3
{
    public class BombBombAnimationShakeAwayComponent : MonoBehaviour
    {
        System.Action<ContainerShakeAwayParameters> startWaveAwayEvent;

        [Header("Wave Away - parameters")]
        public float timeDelayParameter = 10;
        public float diffParameterA = 2.25f;
        public float diffParameterB = 2f;
        public float firstEaseTime = 0.2f;
        public Ease firstEaseType = Ease.OutBack;
        public float secondEaseTime = 0.15f;
        public Ease secondEaseType = Ease.InSine;

        void OnEnable()
        {
            // Re-enabling forgets the previous handler, so register after enabling.
            startWaveAwayEvent = null;
        }    

        public void RegisterStartWaveAwayEvent(System.Action<ContainerShakeAwayParameters> startWaveAwayEvent)
        {
            this.startWaveAwayEvent = startWaveAwayEvent;
        }

        public void OnStartWaveAway(GameObject waveParameters)
        {
            ContainerShakeAwayParameters containerShakeAwayParameters = new ContainerShakeAwayParameters();

            containerShakeAwayParameters.timeDelayParameter = this.timeDelayParameter;
            containerShakeAwayParameters.diffParameterA = this.diffParameterA;
            containerShakeAwayParameters.diffParameterB = this.diffParameterB;
            containerShakeAwayParameters.firstEaseType = this.firstEaseType;
            containerShakeAwayParameters.firstEaseTime = this.firstEaseTime;
            containerShakeAwayParameters.secondEaseType = this.secondEaseType;
            containerShakeAwayParameters.secondEaseTime = this.secondEaseTime;        
            
            // Throws a NullReferenceException if no callback was registered since the last enable.
            startWaveAwayEvent(containerShakeAwayParameters);
        }
    }
}
