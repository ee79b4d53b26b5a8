/*
 * Builds a block model from level data, choosing the subclass and the cells it covers from the
 * block type.
 */
using System.Collections.Generic;

namespace Match3
{
    public class BlockModelFactory
    {
        public static BlockModel Create(BlockType blockType, SquarePosition mainPosition, int itemAmount,
            List<DropType> dropTypes)
        {
            BlockModel model = null;
            // A cupcake covers four cells: the anchor plus its Right, Down and BottomRight
            // neighbours.
            if (blockType == BlockType.CupcakeBlock)
            {
                model = new CupcakeBlockModel();
                model.templatePositions.Add(mainPosition + SquarePosition.Self);
                model.templatePositions.Add(mainPosition + SquarePosition.Right);
                model.templatePositions.Add(mainPosition + SquarePosition.Down);
                model.templatePositions.Add(mainPosition + SquarePosition.BottomRight);
            }

            // A smoothie covers the anchor and the two cells to its right.
            if (blockType == BlockType.SmoothieBlock)
            {
                model = new SmoothieBlockModel();
                model.templatePositions.Add(mainPosition + SquarePosition.Self);
                model.templatePositions.Add(mainPosition + SquarePosition.Right);
                model.templatePositions.Add(mainPosition + SquarePosition.Right * 2);
            }

            // Only CupcakeBlock and SmoothieBlock produce a model above, so callers must pass one
            // of those types.
            model.durability = itemAmount;

            model.mainPosition = mainPosition;

            // Drop types go into the model's own list, so later removals in the model leave the
            // caller's list untouched.
            foreach (var d in dropTypes)
            {
                model.dropTypes.Add(d);
            }

            if (blockType == BlockType.SmoothieBlock)
            {
                // Smoothie durability ignores itemAmount and counts the non-None drop types, so
                // two real types and one None give 2.
                model.durability = 0;
                foreach (var d in dropTypes)
                {
                    if (d != DropType.None)
                        model.durability++;
                }
            }

            model.type = blockType;

            return model;
        }
    }
}
