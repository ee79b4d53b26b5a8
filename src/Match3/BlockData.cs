/*
 * Serializable level record for one block: its grid cell, type, item amount and the drop types it
 * carries.
 */
using System.Collections.Generic;

namespace Match3
{
    [System.Serializable]
    public class BlockData
    {
        public int x;
        public int y;
        public BlockType blockType;
        public int itemAmount;
        public List<DropType> dropTypes = new List<DropType>();

        /// <summary>
        /// Parameterless constructor for serializers; the four-argument one leaves dropTypes empty.
        /// </summary>
        public BlockData()
        {
        }

        public BlockData(int x, int y, BlockType blockType, int itemAmount)
        {
            this.x = x;
            this.y = y;
            this.blockType = blockType;
            this.itemAmount = itemAmount;
        }

        public override string ToString()
        {
            // Example: x 2, y 5 and CupcakeBlock give "[2,5] CupcakeBlock".
            return $"[{x},{y}] {blockType}";
        }
    }
}
