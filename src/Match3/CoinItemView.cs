/*
 * Shows a coin count in a UI text and plays a restartable increase animation with optional sound;
 * callers set amount and then call UpdateView to refresh the label.
 */
using UnityEngine;
using UnityEngine.UI;
using com.calnero.sounds;

namespace Match3
{
    public class CoinItemView : MonoBehaviour
    {
        public Text targetText;
        public Transform targetTransform;
        public Animator animator;
        public AudioSource animationAudioSource;

        [System.NonSerialized]
        public int amount;

        public void UpdateView()
        {
            targetText.text = amount.ToString();
        }

        public void AnimateIncrease()
        {
            // Restarts the "Animate" state from its start, and Update(0) applies that first frame
            // at once rather than on the next frame.
            animator.Play("Animate", -1, 0);
            animator.Update(0);
            if (SoundManager.Instance.SoundEnable)
                animationAudioSource.Play();
        }
    }
}
