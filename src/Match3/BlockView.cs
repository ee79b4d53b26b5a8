/*
 * Holds the block's renderer and type; this base SetOrderLayer writes the order straight into the
 * single renderer and ignores baseSortingOrder.
 */
using UnityEngine;

namespace Match3
{
    public class BlockView : MonoBehaviour
    {
        BlockType type;
        public SpriteRenderer spriteRenderer;
        public int baseSortingOrder;

        public void SetBlockType(BlockType type)
        {
            this.type = type;
        }

        public virtual void SetOrderLayer(int order, int baseSortingOrder)
        {
            spriteRenderer.sortingOrder = order;
        }
    }
}
