/*
 * UI cell for one level target. It shows the remaining count until the goal is met, then a
 * completion image, and it pulses with a sound when progress is made.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using com.calnero.sounds;

namespace Match3 
{
    public class TargetView : MonoBehaviour
    {
        public TargetItemViewUI targetItemViewUI;
        public Text targetText;
        public Image completeImage;
        public AudioSource animationAudioSource;

        TargetModel targetModel;

        Sequence currentSequence; 

        public void SetTargetView(TargetModel targetModel)
        {
            this.targetModel = targetModel;
            UpdateView();
        }

        public void UpdateView()
        {
            this.targetItemViewUI.SetDropType(targetModel.targetType, false);
            // Shows what is left; goal 20 with current 15 displays 5.
            targetText.text = (targetModel.goal - targetModel.current).ToString();
            targetText.gameObject.SetActive(targetModel.current != targetModel.goal);
            completeImage.gameObject.SetActive(targetModel.current == targetModel.goal);
        }

        public void AnimateDecrease()
        {
            // Completing a running pulse snaps the scale to its final 1.0, so rapid calls never
            // start from an enlarged size.
            if (currentSequence != null && currentSequence.IsPlaying())
            {
                currentSequence.Complete();
            }
            if (SoundManager.Instance.SoundEnable)
                animationAudioSource.Play();
            // Scales up to 1.25 over 0.1 s, then back to 1.0 over 0.2 s.
            currentSequence = DOTween.Sequence()
                .Append(targetItemViewUI.transform.DOScale(1.25f, 0.1f))
                .Append(targetItemViewUI.transform.DOScale(1.0f, 0.2f));
        }
    }
}
