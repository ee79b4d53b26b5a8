/*
 * Holds one obstacle's type, durability, priority and behaviour flags. ObstacleModelFactory fills
 * these fields per type.
 */
namespace Match3
{
	public class ObstacleModel
	{
		public int id;
		public ObstacleType type;
		public ObstacleType decreasedType;

		public bool isStatic;
		public bool isMovable;
		public bool isSwapable;

		public int priority;

		public int durability = 1;
		public bool affectedByNeighbors = true;
		public bool affectedByMatch;
		public bool affectedByDropDestroy;
		public bool affectedByPowerUp = true;

		public bool allowMatch;
		public bool allowRainbowSelection;
		public bool blockFirework;
		public bool hideDrop;
		public bool haltAnimationWhenNotPrior;

		public bool haltDropAnimation;
		public bool enableCumulativeLayerOrderBL2TR;
		public bool enableCumulativeLayerOrderTL2BR;
		public bool allowCarpetSpread;

        /// <summary>
        /// The base model reacts to no trigger source; subclasses may override this.
        /// </summary>
        virtual public bool CheckTriggerSource(TriggerSource source)
        {
            return false;
        }

        /// <summary>
        /// The hash is the type value, so all models of one type share a hash; Equals is not
        /// overridden here, so equality stays by reference.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)type;
        }
	}
}
