/*
 * Drives a cupcake block's visuals. SetModel shows one cupcake per remaining durability point.
 * AnimateDecrease plays the Decrease state and sends the top cupcake flying to the target.
 * AnimateDestroy plays Destroy and relays the fall and completion callbacks through the animation
 * component.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class CupcakeBlockController : BlockController
    {
        public Animator animator;
        public CupcakeAnimationComponent animationComponent;
        public List<GameObject> cupcakes = new List<GameObject>();
        public List<GameObject> cupcakeTweenObjects = new List<GameObject>();

        public override void SetModel(BlockModel blockModel)
        {
            base.SetModel(blockModel);
            for (int i = 0; i < cupcakes.Count; i++)
            {
                // Example: durability 2 with four cupcake objects shows the first two.
                cupcakes[i].SetActive(i < blockModel.durability);
            }

            foreach (var gameObject in cupcakeTweenObjects)
            {
                gameObject.SetActive(false);
            }
        }

        public override void AnimateDecrease(DropType sourceType = DropType.None)
        {
            animator.enabled = true;
            // Playing from time 0 and then calling Update(0) applies the state's first frame at
            // once, even when the animator was disabled.
            animator.Play("Decrease", -1, 0f);
            animator.Update(0f);
            // Indexes use durability - 1, so this must run before the model's durability is
            // lowered and while it is at least 1; durability 3 removes the third cupcake.
            string trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject,"CupcakeDecrease "+(blockModel.durability-1));
            var cupcake = cupcakes[blockModel.durability - 1];
            var cupcakeTweenObject = cupcakeTweenObjects[blockModel.durability - 1];
            // Reparenting to the item root detaches the flying copy from the block, so it does not
            // move with the block.
            cupcakeTweenObject.transform.SetParent(
                BlockManager.Instance.itemTransformRoot
            );
            var seq = DOTween.Sequence();
            // After 0.2 seconds the static cupcake is swapped for its flying copy and the tracker
            // entry is released; until then the tracker counts this animation, and WhaleAgent
            // waits on that count.
            seq.AppendInterval(0.2f).OnComplete(() =>
            {
                cupcake.SetActive(false);
                cupcakeTweenObject.SetActive(true);
                TargetManager.Instance.CreateCupcakeTween(cupcakeTweenObject);
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
            });
            animationComponent.RegisterStartHideBaseEvent(()=>transform.DOMove(new Vector3(20,-10),1f));
            animationComponent.RegisterAnimationCompleteEvent(() =>
            {
                ;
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
                animator.Update(0);
            }
        }
    }
}
