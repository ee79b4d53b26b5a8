/*
 * Board cell state: type, position, spawn and exit flags, and an optional container holding a
 * drop, an obstacle or both. A null container means the square is empty. The query methods derive
 * movement and swap rules from the container's contents.
 */
namespace Match3
{
    public class SquareModel
    {
        public SquareType type;
        public SquarePosition pos;
        public ContainerModel container;
        public bool isSpawnPoint = false;
        public bool isExitPoint = false;
        public bool refuseMovement = false;
        public SpawnPatternModel spawnPattern;

        public SquareModel(SquareType type, SquarePosition pos) 
        { 
            this.type = type;
            this.pos = pos;
        }

        public override string ToString()
        {
            return pos.ToString();
        }

        public bool IsEmpty()
        {
            return container == null;
        }

        public bool CanMove()
        {            
            if (!IsEmpty())
            {                
                // When there is an obstacle, the container decides and the drop is ignored;
                // without one, the square moves only if its drop is marked movable.
                return (container.HasObstacle() && container.CanMoveObstacle()) || (!container.HasObstacle() && container.HasDrop() && container.drop.isMovable);
            }            
            return false;
        }

        public bool HasDrop()
        {            
            return (!IsEmpty() && container.HasDrop());
        }

        public bool HasObstacle()
        {
            return !IsEmpty() && container.HasObstacle();
        }

        public bool IsSwapable()
        {
            // The enum's default value never swaps; an empty square of any other type always does.
            if (type == default(SquareType))
            {
                return false;
            }

            if (IsEmpty())
            {
                return true;
            }

            bool obstacleSwapable = false;
            if (container.HasObstacle())
            {
                obstacleSwapable = container.IsSwapable();
            }
            else
            {
                obstacleSwapable = true;
            }

            bool dropSwapable = false;
            if (container.HasDrop())
            {
                dropSwapable = container.drop.isSwapable;
            }
            else
            {
                dropSwapable = true;
            }
                        
            // blockSwap overrides both checks above, so a container with no obstacle and a
            // swapable drop still refuses while it is set.
            if (container.blockSwap)
            {                
                return false;
            }

            return obstacleSwapable && dropSwapable;
        }
    }
}
