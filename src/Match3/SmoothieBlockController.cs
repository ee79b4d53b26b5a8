/*
 * Drives a smoothie block's visuals. SetModel fills one slot per drop type and hides the None
 * slots. AnimateDecrease removes the slot that matches the triggering drop type and sends its copy
 * flying to the target. AnimateDestroy plays Destroy and relays the fall and completion callbacks
 * through the animation component.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class SmoothieBlockController : BlockController
    {
        public Animator animator;
        public SmoothieAnimationComponent animationComponent;
        public List<SmoothieItem> smoothies = new List<SmoothieItem>();
        public List<SmoothieItem> smoothieTweenObjects = new List<SmoothieItem>();

        public override void SetModel(BlockModel blockModel)
        {
            base.SetModel(blockModel);
            foreach (var gameObject in smoothieTweenObjects)
            {
                gameObject.gameObject.SetActive(false);
            }

            // dropTypes must have at least as many entries as smoothies and smoothieTweenObjects,
            // since slot i reads entry i for both lists.
            for (int i = 0; i < smoothies.Count; i++)
            {
                smoothies[i].gameObject.SetActive(blockModel.dropTypes[i]!=DropType.None);
                smoothies[i].SetItem(blockModel.dropTypes[i]);
                smoothieTweenObjects[i].SetItem(blockModel.dropTypes[i]);
            }
        }

        public override void AnimateDecrease(DropType sourceType = DropType.None)
        {
            animator.enabled = true;
            animator.Play("Decrease", -1, 0f);
            animator.Update(0f);
            // Find returns the first slot with this drop type and Remove drops it from the list,
            // so repeated hits of one type use up the matching slots in order.
            var smoothie = smoothies.Find(s => s.dropType == sourceType);
            smoothies.Remove(smoothie);
            var smoothieTween = smoothieTweenObjects.Find(s => s.dropType == sourceType);
            smoothieTweenObjects.Remove(smoothieTween);
            // The key uses durability - 1; the durability itself is not changed here.
            string trackerKey = AnimationTracker.Instance.RegisterAnimation(smoothie.gameObject,"SmoothieDecrease "+(blockModel.durability-1));
            // Removes one matching entry from the model as well, so SmoothieBlockModel stops
            // accepting this type once none remain; for example, [A, A, B] hit by A becomes [A,
            // B].
            blockModel.dropTypes.Remove(sourceType);
            // Reparenting to the item root detaches the flying copy from the block, so it does not
            // move with the block.
            smoothieTween.transform.SetParent(
                BlockManager.Instance.itemTransformRoot
            );
            var seq = DOTween.Sequence();
            // After 0.2 seconds the static slot is swapped for its flying copy and the tracker
            // entry is released.
            seq.AppendInterval(0.2f).OnComplete(() =>
            {
                
                
                smoothie.gameObject.SetActive(false);
                smoothieTween.gameObject.SetActive(true);
                TargetManager.Instance.CreateSmoothieTween(smoothieTween);
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
            });
            animationComponent.RegisterStartHideBaseEvent(()=>transform.DOMove(new Vector3(20,-10),1f));
            
            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
               
            });
        }

        /// <summary>
        /// Set once destruction starts, so that later clicks do not replay Decrease over the
        /// Destroy animation.
        /// </summary>
        private bool destroyCalled = false;

        public override void AnimateDestroy(System.Action startFall, System.Action onComplete)
        {
            destroyCalled = true;
            animator.enabled = true;
            animator.Play("Destroy", -1, 0f);
            animator.Update(0f);
            animationComponent.RegisterStartFallEvent(() => { startFall(); });
            animationComponent.RegisterAnimationCompleteEvent(() => { onComplete(); });
        }

        public override void AnimateClick()
        {
            if (!destroyCalled)
            {
                animator.enabled = true;
                animator.Play("Decrease");
                animator.Update(0f);
            }
        }
    }
}
