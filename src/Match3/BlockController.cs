/*
 * Base controller that pairs a BlockModel with its BlockView; its animation hooks do nothing here
 * and are overridden by the cupcake and smoothie controllers.
 */
using UnityEngine;

namespace Match3
{
    public class BlockController : MonoBehaviour
    {
        public BlockView blockView;
        protected BlockModel blockModel;

        public virtual void SetModel(BlockModel blockModel)
        {
            this.blockModel = blockModel;
            blockView.SetBlockType(blockModel.type);
        }

        public void SetOrderLayer(SquarePosition position)
        {
            // Order is col + height * (height - row); with height 9, row 2 and col 3 that is 3 + 9
            // * 7 = 66, so lower row numbers get higher orders.
            blockView.SetOrderLayer(position.col + FluxCore.SingletonComponent<LevelManager>.Instance.currentLevel.height *
                (FluxCore.SingletonComponent<LevelManager>.Instance.currentLevel.height - position.row), blockView.baseSortingOrder);
        }

        /// <summary>
        /// Unity calls this on a click over the object's collider; each subclass decides whether
        /// the click animates.
        /// </summary>
        void OnMouseDown()
        {
            AnimateClick();
        }

        public virtual void AnimateDecrease(DropType sourceType = DropType.None)
        {
        }

        public virtual void AnimateDestroy(System.Action startFall, System.Action onComplete)
        {
        }

        public virtual void AnimateClick()
        {

        }

        public void Clear()
        {
        }
    }
}
