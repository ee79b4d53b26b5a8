// Stand-in for DOTween Pro: the DOTweenAnimation and DOTweenPath components (their tweens are set
// up in the editor)
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        /// <summary>
        /// The tween the component built from its editor settings (none without them).
        /// </summary>
        [NonSerialized] public Tween tween;

        public abstract void DOPlayBackwards();

        /// <summary>
        /// Plays the tween back towards its start, where it stops.
        /// </summary>
        internal void PlayTweenBackwards()
        {
            if (tween == null || !tween.active) return;
            tween.backwards = true;
            tween.isPlaying = true;
        }
    }
}

namespace DG.Tweening
{
    public class DOTweenAnimation : Core.ABSAnimationComponent
    {
        public override void DOPlayBackwards() => PlayTweenBackwards();
    }

    /// <summary>
    /// A path drawn in the editor: its waypoints (wps).
    /// </summary>
    public class DOTweenPath : Core.ABSAnimationComponent
    {
        public List<Vector3> wps = new List<Vector3>();

        public override void DOPlayBackwards() => PlayTweenBackwards();
    }
}
