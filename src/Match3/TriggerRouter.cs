/*
 * Routes a hit on a board square to whichever layer there should absorb it. Trigger first confirms
 * the square is on the board. It then offers the hit to the block layer, then the obstacle layer,
 * and passes it on to ice only if neither of those reports that it took the hit. TriggerAround
 * sends a hit out to the four orthogonal neighbours, and checks walls only for neighbour and
 * drop-destroy hits.
 */
using UnityEngine;

namespace Match3
{
	public class TriggerRouter
	{
		public TriggerRouter()
		{

		}

        public static void Trigger(SquarePosition position, TriggerSource source, DropType sourceType = DropType.None)
        {
            if (!BoardManager.Instance.ValidatePosition(position))
            {
                return;
            }

            // A true result means a block on this square took the hit, so any obstacle or ice here
            // is left untouched.
            if (BlockManager.Instance.DecreaseBlockDurability(position, source, sourceType))
            {
                return;
            }

            if (ObstacleManager.Instance.DecreaseObstacleDurability(position, source, sourceType))
            {
                return;
            }

            GnomeManager.Instance.DecreaseIceDurability(position, source, sourceType);
        }

        public static void TriggerAround(SquarePosition position, TriggerSource source, DropType sourceType = DropType.None)
        {
            // Neighbour and drop-destroy hits cannot cross a wall between the two squares, while
            // every other source reaches all four neighbours whatever the walls. Neighbours that
            // are off the board are dropped by Trigger's position check.
            if (source == TriggerSource.Neighbor || source == TriggerSource.DropDestroy)
            {
                if (!WallManager.Instance.IsWallBlockingBetween(position, position + SquarePosition.Left))
                {
                    Trigger(position + SquarePosition.Left, source, sourceType);
                }
                if (!WallManager.Instance.IsWallBlockingBetween(position, position + SquarePosition.Up))
                {
                    Trigger(position + SquarePosition.Up, source, sourceType);
                }
                if (!WallManager.Instance.IsWallBlockingBetween(position, position + SquarePosition.Right))
                {
                    Trigger(position + SquarePosition.Right, source, sourceType);
                }
                if (!WallManager.Instance.IsWallBlockingBetween(position, position + SquarePosition.Down))
                {
                    Trigger(position + SquarePosition.Down, source, sourceType);
                }
            }
            else
            {
                Trigger(position + SquarePosition.Left, source, sourceType);
                Trigger(position + SquarePosition.Up, source, sourceType);
                Trigger(position + SquarePosition.Right, source, sourceType);
                Trigger(position + SquarePosition.Down, source, sourceType);
            }
        }
	}
}
