/*
 * Debug overlay that shows, each frame, how many animations AnimationTracker has registered, its
 * maximum count and how many DOTween tweens are playing. Pressing A logs every registered
 * animation as a warning. Its button handlers ask the LevelManager singleton for a random level,
 * or reset the current level with a chosen booster set; BoosterSet is an alias for a HashSet of
 * BoosterType.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FluxCore;

using BoosterSet = System.Collections.Generic.HashSet<Match3.BoosterType>;

namespace Match3
{
    public class DebugUIComponent : MonoBehaviour
    {
        public Text debugText;
        public Text maxAnimationCountText;
        public Text doTweenCountText;

        private void Update()
        {
            debugText.text = AnimationTracker.Instance.GetRegisteredAnimaitonCount().ToString();
            maxAnimationCountText.text = "Max: " + AnimationTracker.Instance.GetMaxCount().ToString();
            doTweenCountText.text = DG.Tweening.DOTween.TotalPlayingTweens().ToString();

            // GetKeyDown is true only on the frame the key goes down, so one press logs the list
            // once.
            if (Input.GetKeyDown(KeyCode.A))
            {
                foreach (var x in AnimationTracker.Instance.registeredAnimations)
                {
                    Debug.LogWarning(x);
                }
            }
        }

        void OnEnable()
        {
        }

        public void NewBoardButton()
        {
            SingletonComponent<LevelManager>.Instance.GenerateRandomLevel();
        }

        public void ResetButton()
        {
            // An empty set resets the level with no boosters; the reset handlers below each pass a
            // single booster.
            SingletonComponent<LevelManager>.Instance.ResetCurrentLevel(new BoosterSet() { });
        }

        public void ResetWithBombFireworkButton()
        {
            SingletonComponent<LevelManager>.Instance.ResetCurrentLevel(new BoosterSet() { BoosterType.BombAndFirework });
        }

        public void ResetWithDoublePlaneButton()
        {
            SingletonComponent<LevelManager>.Instance.ResetCurrentLevel(new BoosterSet() { BoosterType.DoublePlanes });
        }

        public void ResetWithRainbowButton()
        {
            SingletonComponent<LevelManager>.Instance.ResetCurrentLevel(new BoosterSet() { BoosterType.Rainbow });
        }
    }
}
