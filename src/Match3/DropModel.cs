/*
 * Holds a drop's type and the rule flags the board consults, and builds the right model subclass
 * for a DropType. IsMatch compares types only, and the overload taking a model defers to it.
 * DropModelFactory.Create sets the matchability, power-up, shuffle and rainbow-selection flags for
 * each family of types.
 */
namespace Match3
{
    public class DropModel
    {
        public DropType type;
        public bool isMatchable;
        public bool allowRainbowSelection;
        /// <summary>
        /// These flags default to true; the factory never changes isMovable or isSwapable, so every
        /// drop it creates starts movable and swapable.
        /// </summary>
        public bool isMovable = true;
        public bool isPowerUp;
        public bool isSwapable = true;
        public bool affectedByPowerUp = true;
        public bool allowShuffle = true;

        public DropModel(DropType type)
        {
            this.type = type;
        }

        /// <summary>
        /// Checks the match.
        /// </summary>
        /// <param name="dropType"> Drop type. </param>
        public virtual bool IsMatch(DropType dropType)
        {
            // Plain type equality, so a drop matches only drops of the same DropType unless a
            // subclass overrides this.
            return type == dropType;
        }

        public virtual bool IsMatch(DropModel dropModel)
        {
            // Dereferences dropModel, so a null argument throws a NullReferenceException.
            return IsMatch(dropModel.type);
        }
    }

    public class DropModelFactory
    {
        /// <summary>
        /// Create the appropriate model with a given Drop type.
        /// </summary>
        /// <param name="dropType"> Drop type. </param>
        /// <returns> Drop model. </returns>
        public static DropModel Create(DropType dropType)
        {
            // Any DropType not listed below falls to default and the method returns null, so
            // callers must handle a null model.
            DropModel drop = null;
            switch (dropType)
            {
                case DropType.Color1:
                case DropType.Color2:
                case DropType.Color3:
                case DropType.Color4:
                case DropType.Color5:
                case DropType.Color6:
                    // The six colour types are the only ones created matchable.
                    drop = new ColorDropModel(dropType);
                    drop.isMatchable = true;
                    drop.affectedByPowerUp = true;
                    drop.allowShuffle = true;
                    drop.allowRainbowSelection = true;
                    drop.isPowerUp = false;
                    break;
                case DropType.CookieAnimal1:
                case DropType.CookieAnimal2:
                case DropType.CookieAnimal3:
                    // Cookie animal types map to TeacupDropModel and are excluded from matching,
                    // power-up effects, shuffling and rainbow selection.
                    drop = new TeacupDropModel(dropType);
                    drop.isMatchable = false;
                    drop.affectedByPowerUp = false;
                    drop.allowShuffle = false;
                    drop.allowRainbowSelection = false;
                    drop.isPowerUp = false;
                    break;
                case DropType.Bomb:
                case DropType.FireworkHorizontal:
                case DropType.FireworkVertical:
                case DropType.Rainbow:
                case DropType.Plane:
                    // Power-ups are not matchable, but other power-ups can hit them and rainbow
                    // selection can pick them.
                    drop = new PowerUpDropModel(dropType);
                    drop.isMatchable = false;
                    drop.affectedByPowerUp = true;
                    drop.allowShuffle = false;
                    drop.allowRainbowSelection = true;
                    drop.isPowerUp = true;
                    break;
                case DropType.Almond:
                    drop = new AlmondDropModel(dropType);
                    drop.isMatchable = false;
                    drop.affectedByPowerUp = false;
                    drop.allowShuffle = false;
                    drop.allowRainbowSelection = false;
                    drop.isPowerUp = false;
                    break;
                default:
                    break;
            }
            return drop;
        }
    }
}
