/*
 * Runtime state of a placed block: its type, anchor cell, every cell it covers, how many more hits
 * it takes and the drop types it carries.
 */
using System.Collections.Generic;

namespace Match3
{

    public class BlockModel
    {
        public BlockType type;
        public SquarePosition mainPosition;
        public int durability;
        public List<SquarePosition> templatePositions = new List<SquarePosition>();
        public List<DropType> dropTypes = new List<DropType>();

        /// <summary>
        /// The base answer is false, so a plain model ignores every trigger.
        /// </summary>
        public virtual bool CheckTriggerSource(TriggerSource source, DropType sourceType = DropType.None)
        {
            return false;
        }
    }
}
