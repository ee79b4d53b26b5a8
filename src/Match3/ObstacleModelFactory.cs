/*
 * Builds the model for one obstacle type. Each known type gets its family's subclass and fixed
 * settings, and any other type falls back to a plain ObstacleModel with field defaults. Each
 * family is its own if chain, but each test compares against a different type, so at most one
 * branch assigns the model. In most families priority and decreasedType step with the level,
 * linking each level to the one below and level 1 to None. position reaches only the Honey, Jam,
 * Garland and BlackBox constructors.
 */
namespace Match3
{
	public class ObstacleModelFactory
	{
		public static ObstacleModel Create(ObstacleType obstacleType,SquarePosition position)
		{
			// Fallback for a type that no branch matches, such as the wall types: durability 1,
			// priority 0, decreasedType at the enum's default value, and every bool flag at its
			// field default.
			ObstacleModel obstacleModel = new ObstacleModel();

			//Box Obstacles
			if (obstacleType == ObstacleType.Box1)
			{
				// Box family: not movable, swapable or matchable, not rainbow-selectable, hides
				// the drop under it, and draws in bottom-left to top-right cumulative order. Its
				// priorities of 201 to 205 are matched only by BlackBox and exceed every other
				// family here. Box1 has durability 1 and decreases to None.
				obstacleModel = new BoxObstacleModel();
				obstacleModel.durability = 1;
				obstacleModel.priority = 201;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
				// With this flag ObstacleController.SetOrderLayer uses col + width*row +
				// baseSortingOrder, so boxes higher up the board draw over those below.
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			else if (obstacleType == ObstacleType.Box2)
			{
				// Box2 to Box5 have durability equal to their level and decrease one level at a
				// time. Following decreasedType from Box5 goes Box4, Box3, Box2, Box1, then None.
				obstacleModel = new BoxObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 202;
				obstacleModel.decreasedType = ObstacleType.Box1;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			else if (obstacleType == ObstacleType.Box3)
			{
				obstacleModel = new BoxObstacleModel();
				obstacleModel.durability = 3;
				obstacleModel.priority = 203;
				obstacleModel.decreasedType = ObstacleType.Box2;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			else if (obstacleType == ObstacleType.Box4)
			{
				obstacleModel = new BoxObstacleModel();
				obstacleModel.durability = 4;
				obstacleModel.priority = 204;
				obstacleModel.decreasedType = ObstacleType.Box3;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			else if (obstacleType == ObstacleType.Box5)
			{
				obstacleModel = new BoxObstacleModel();
				obstacleModel.durability = 5;
				obstacleModel.priority = 205;
				obstacleModel.decreasedType = ObstacleType.Box4;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}

			//Biscuit Obstacles
			if (obstacleType == ObstacleType.Biscuit1)
			{
				// Biscuit family uses IceObstacleModel and is the only family here marked
				// isStatic. It allows matching and rainbow selection and leaves the drop visible.
				// Its priorities of 11 to 13 are the lowest set in this method.
				obstacleModel = new IceObstacleModel();
				obstacleModel.durability = 1;
				obstacleModel.priority = 11;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = true;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = true;
				obstacleModel.allowRainbowSelection = true;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = false;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			else if (obstacleType == ObstacleType.Biscuit2)
			{
				// Biscuit2 and Biscuit3 step down through Biscuit2 and Biscuit1 to None, with
				// durability equal to the level.
				obstacleModel = new IceObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 12;
				obstacleModel.decreasedType = ObstacleType.Biscuit1;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = true;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = true;
				obstacleModel.allowRainbowSelection = true;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = false;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			else if (obstacleType == ObstacleType.Biscuit3)
			{
				obstacleModel = new IceObstacleModel();
				obstacleModel.durability = 3;
				obstacleModel.priority = 13;
				obstacleModel.decreasedType = ObstacleType.Biscuit2;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = true;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = true;
				obstacleModel.allowRainbowSelection = true;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = false;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}

			//Chain Obstacles
			if (obstacleType == ObstacleType.Chain1)
			{
				// Chain family keeps the drop visible, matchable and rainbow-selectable, and sets
				// haltDropAnimation. Its priorities are 101 and 102, so it ranks above every
				// family except Box and BlackBox.
				obstacleModel = new ChainObstacleModel();
				obstacleModel.durability = 1;
				obstacleModel.priority = 101;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = true;
				obstacleModel.allowRainbowSelection = true;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = false;
				obstacleModel.haltDropAnimation = true;
				// Only Chain1 gets allowCarpetSpread; Chain2 leaves it false.
				obstacleModel.allowCarpetSpread = true;
			}
			else if (obstacleType == ObstacleType.Chain2)
			{
				obstacleModel = new ChainObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 102;
				obstacleModel.decreasedType = ObstacleType.Chain1;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = true;
				obstacleModel.allowRainbowSelection = true;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = false;
				obstacleModel.haltDropAnimation = true;
			}

			//Coconut Obstacles
			if (obstacleType == ObstacleType.Coconut1)
			{
				// Coconut family is movable and swapable but not matchable, hides the drop, and
				// sets blockFirework. Priority 31 is shared with BreadsterDouble1, BreadsterSingle
				// and IceCream1.
				obstacleModel = new CoconutObstacleModel();
				obstacleModel.durability = 1;
				obstacleModel.priority = 31;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = true;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = true;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = true;
				obstacleModel.hideDrop = true;
			}
			else if (obstacleType == ObstacleType.Coconut2)
			{
				// Coconut2 and Coconut3 each decrease into the level below, with priority rising
				// by one per level.
				obstacleModel = new CoconutObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 32;
				obstacleModel.decreasedType = ObstacleType.Coconut1;
				obstacleModel.isMovable = true;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = true;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = true;
				obstacleModel.hideDrop = true;
			}
			else if (obstacleType == ObstacleType.Coconut3)
			{
				obstacleModel = new CoconutObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 33;
				obstacleModel.decreasedType = ObstacleType.Coconut2;
				obstacleModel.isMovable = true;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = true;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = true;
				obstacleModel.hideDrop = true;
			}

			//Barrel Obstacles
			if (obstacleType == ObstacleType.Barrel1)
			{
				// Barrel family has the Coconut flags except that it is not swapable and draws in
				// bottom-left to top-right cumulative order. Its priorities of 34 to 36 come right
				// after Coconut's 31 to 33. BarrelObstacleView has one sprite for each of its
				// three levels.
				obstacleModel = new BarrelObstacleModel();
				obstacleModel.durability = 1;
				obstacleModel.priority = 34;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = true;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = true;
				obstacleModel.hideDrop = true;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			else if (obstacleType == ObstacleType.Barrel2)
			{
				// Barrel2 and Barrel3 decrease one level at a time toward Barrel1 and then None.
				obstacleModel = new BarrelObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 35;
				obstacleModel.decreasedType = ObstacleType.Barrel1;
				obstacleModel.isMovable = true;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = true;
				obstacleModel.hideDrop = true;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			else if (obstacleType == ObstacleType.Barrel3)
			{
				obstacleModel = new BarrelObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 36;
				obstacleModel.decreasedType = ObstacleType.Barrel2;
				obstacleModel.isMovable = true;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = true;
				obstacleModel.hideDrop = true;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			//Stone Obstacles
			if (obstacleType == ObstacleType.Stone1)
			{
				// Stone family is fixed in place, not matchable, and hides the drop, with
				// priorities of 41 to 43. If GetTargetTypeForObstacle maps a stone to the Stone
				// target, its destroy goes through the drop tween in ObstacleController.
				obstacleModel = new StoneObstacleModel();
				obstacleModel.durability = 1;
				obstacleModel.priority = 41;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}
			else if (obstacleType == ObstacleType.Stone2)
			{
				// Stone2 and Stone3 have durability equal to the level and decrease one level at a
				// time toward Stone1 and None.
				obstacleModel = new StoneObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 42;
				obstacleModel.decreasedType = ObstacleType.Stone1;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}
			else if (obstacleType == ObstacleType.Stone3)
			{
				obstacleModel = new StoneObstacleModel();
				obstacleModel.durability = 3;
				obstacleModel.priority = 43;
				obstacleModel.decreasedType = ObstacleType.Stone2;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}

			//Candle Obstacles
			if (obstacleType == ObstacleType.Candle1)
			{
				// Candle family has the same flags as Stone with priorities 51 and 52, and Candle2
				// decreases to Candle1. A Candle target gets the candle tween in
				// ObstacleController on destroy.
				obstacleModel = new CandleObstacleModel();
				obstacleModel.durability = 1;
				obstacleModel.priority = 51;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}
			else if (obstacleType == ObstacleType.Candle2)
			{
				obstacleModel = new CandleObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 52;
				obstacleModel.decreasedType = ObstacleType.Candle1;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}

			//IceCube Obstacles
			if (obstacleType == ObstacleType.IceCube1)
			{
				// IceCube family is both movable and matchable: rainbow-selectable, drop visible,
				// drop animation halted, and bottom-left to top-right cumulative order. In
				// ObstacleController, a movable matchable obstacle gets a local match check after
				// a decrease, and on destroy runs a match check before gravity.
				obstacleModel = new IceCubeObstacleModel();
				obstacleModel.durability = 1;
				obstacleModel.priority = 61;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = true;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = true;
				obstacleModel.allowRainbowSelection = true;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = false;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
				obstacleModel.haltDropAnimation = true;
				// Only IceCube1 gets allowCarpetSpread; IceCube2 leaves it false and decreases to
				// IceCube1.
				obstacleModel.allowCarpetSpread = true;
			}
			else if (obstacleType == ObstacleType.IceCube2)
			{
				obstacleModel = new IceCubeObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 62;
				obstacleModel.decreasedType = ObstacleType.IceCube1;
				obstacleModel.isMovable = true;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = true;
				obstacleModel.allowRainbowSelection = true;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = false;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
				obstacleModel.haltDropAnimation = true;
			}

			// Breadster family draws in top-left to bottom-right cumulative order and sets
			// haltAnimationWhenNotPrior. Every breadster has durability 2 and is fixed, not
			// matchable, with the drop hidden.
			if (obstacleType == ObstacleType.BreadsterDouble1)
			{
				obstacleModel = new BreadsterObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 31;
				// BreadsterDouble1 and BreadsterDouble2 name each other as decreasedType, so
				// following the chain alternates between them and never reaches None.
				obstacleModel.decreasedType = ObstacleType.BreadsterDouble2;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
				obstacleModel.haltAnimationWhenNotPrior = true;
				// With this flag SetOrderLayer uses col + width*(height - row) + baseSortingOrder,
				// and BreadsterObstacleView multiplies that by 10. In a level 8 wide and 9 high,
				// col 3, row 2 and base 5 give 64, then 640.
				obstacleModel.enableCumulativeLayerOrderTL2BR = true;
			}
			else if (obstacleType == ObstacleType.BreadsterDouble2)
			{
				obstacleModel = new BreadsterObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 32;
				obstacleModel.decreasedType = ObstacleType.BreadsterDouble1;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
				obstacleModel.haltAnimationWhenNotPrior = true;
				obstacleModel.enableCumulativeLayerOrderTL2BR = true;
			}
			else if (obstacleType == ObstacleType.BreadsterSingle)
			{
				obstacleModel = new BreadsterObstacleModel();
				obstacleModel.durability = 2;
				obstacleModel.priority = 31;
				// BreadsterSingle names itself as decreasedType.
				obstacleModel.decreasedType = ObstacleType.BreadsterSingle;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
				obstacleModel.haltAnimationWhenNotPrior = true;
				obstacleModel.enableCumulativeLayerOrderTL2BR = true;
			}

			// Honey family's constructor takes the square position. Priorities run from 51 to 56
			// and durability equals the level, from 1 to 6; Honey1's 51 is shared with Candle1 and
			// Garland1.
			if (obstacleType == ObstacleType.Honey1)
			{
				obstacleModel = new HoneyObstacleModel(position);
				obstacleModel.durability = 1;
				obstacleModel.priority = 51;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				// Honey1 and Honey2 keep the drop visible and halt its animation; Honey3 to Honey6
				// hide it and leave haltDropAnimation false. When a Honey1 over a drop is
				// destroyed, ObstacleController updates the honey borders and destroys an Almond
				// drop under it.
				obstacleModel.hideDrop = false;
				obstacleModel.haltDropAnimation = true;
			}
			else if (obstacleType == ObstacleType.Honey2)
			{
				obstacleModel = new HoneyObstacleModel(position);
				obstacleModel.durability = 2;
				obstacleModel.priority = 52;
				obstacleModel.decreasedType = ObstacleType.Honey1;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = false;
				obstacleModel.haltDropAnimation = true;
			}
			else if (obstacleType == ObstacleType.Honey3)
			{
				// Honey3 to Honey6 each decrease into the level below, so a Honey6 steps down
				// through every level before reaching None.
				obstacleModel = new HoneyObstacleModel(position);
				obstacleModel.durability = 3;
				obstacleModel.priority = 53;
				obstacleModel.decreasedType = ObstacleType.Honey2;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}
			else if (obstacleType == ObstacleType.Honey4)
			{
				obstacleModel = new HoneyObstacleModel(position);
				obstacleModel.durability = 4;
				obstacleModel.priority = 54;
				obstacleModel.decreasedType = ObstacleType.Honey3;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}
			else if (obstacleType == ObstacleType.Honey5)
			{
				obstacleModel = new HoneyObstacleModel(position);
				obstacleModel.durability = 5;
				obstacleModel.priority = 55;
				obstacleModel.decreasedType = ObstacleType.Honey4;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}else if (obstacleType == ObstacleType.Honey6)
			{
				obstacleModel = new HoneyObstacleModel(position);
				obstacleModel.durability = 6;
				obstacleModel.priority = 56;
				obstacleModel.decreasedType = ObstacleType.Honey5;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}

			// IceCream1 is a single level, so it decreases to None. It is movable and swapable,
			// hides the drop, and halts its animation when not prior. ObstacleController uses the
			// drop tween when its target is IceCream, and AnimateIceCreamFallStop plays its
			// "IceCream1FallStop" state.
			if (obstacleType == ObstacleType.IceCream1)
			{
				obstacleModel = new IceCreamObstacleModel();
				obstacleModel.durability = 1;
				obstacleModel.priority = 31;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = true;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = true;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
				obstacleModel.haltAnimationWhenNotPrior = true;
			}

			// Jam1 takes the position and has priority 50, one below Candle1, Honey1 and Garland1.
			// It is a fixed, non-matchable single level that hides the drop.
			if (obstacleType == ObstacleType.Jam1)
			{
				obstacleModel = new JamObstacleModel(position);
				obstacleModel.durability = 1;
				obstacleModel.priority = 50;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}

			// Garland family also takes the position. Levels 1 to 4 are separate if blocks rather
			// than one else-if chain, which behaves the same because each tests a different type.
			if (obstacleType == ObstacleType.Garland1)
			{
				obstacleModel = new GarlandObstacleModel(position);
				obstacleModel.durability = 1;
				obstacleModel.priority = 51;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}
			// Garland2 to Garland4 have durability equal to the level and priority 51 plus one per
			// level, and each decreases into the level below.
			if (obstacleType == ObstacleType.Garland2)
			{
				obstacleModel = new GarlandObstacleModel(position);
				obstacleModel.durability = 2;
				obstacleModel.priority = 52;
				obstacleModel.decreasedType = ObstacleType.Garland1;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}
			if (obstacleType == ObstacleType.Garland3)
			{
				obstacleModel = new GarlandObstacleModel(position);
				obstacleModel.durability = 3;
				obstacleModel.priority = 53;
				obstacleModel.decreasedType = ObstacleType.Garland2;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}
			if (obstacleType == ObstacleType.Garland4)
			{
				obstacleModel = new GarlandObstacleModel(position);
				obstacleModel.durability = 4;
				obstacleModel.priority = 54;
				obstacleModel.decreasedType = ObstacleType.Garland3;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = false;
				obstacleModel.hideDrop = true;
			}
			// BlackBox family matches Box in durability, priorities 201 to 205, decrease chain and
			// bottom-left to top-right order, but takes the position and sets blockFirework.
			if (obstacleType == ObstacleType.BlackBox1)
			{
				obstacleModel = new BlackBoxObstacleModel(position);
				obstacleModel.durability = 1;
				obstacleModel.priority = 201;
				obstacleModel.decreasedType = ObstacleType.None;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = true;
				obstacleModel.hideDrop = true;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			else if (obstacleType == ObstacleType.BlackBox2)
			{
				obstacleModel = new BlackBoxObstacleModel(position);
				obstacleModel.durability = 2;
				obstacleModel.priority = 202;
				obstacleModel.decreasedType = ObstacleType.BlackBox1;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = true;
				obstacleModel.hideDrop = true;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			else if (obstacleType == ObstacleType.BlackBox3)
			{
				obstacleModel = new BlackBoxObstacleModel(position);
				obstacleModel.durability = 3;
				obstacleModel.priority = 203;
				obstacleModel.decreasedType = ObstacleType.BlackBox2;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = true;
				obstacleModel.hideDrop = true;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			else if (obstacleType == ObstacleType.BlackBox4)
			{
				obstacleModel = new BlackBoxObstacleModel(position);
				obstacleModel.durability = 4;
				obstacleModel.priority = 204;
				obstacleModel.decreasedType = ObstacleType.BlackBox3;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = true;
				obstacleModel.hideDrop = true;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}
			else if (obstacleType == ObstacleType.BlackBox5)
			{
				obstacleModel = new BlackBoxObstacleModel(position);
				obstacleModel.durability = 5;
				obstacleModel.priority = 205;
				obstacleModel.decreasedType = ObstacleType.BlackBox4;
				obstacleModel.isMovable = false;
				obstacleModel.isStatic = false;
				obstacleModel.isSwapable = false;
				obstacleModel.allowMatch = false;
				obstacleModel.allowRainbowSelection = false;
				obstacleModel.blockFirework = true;
				obstacleModel.hideDrop = true;
				obstacleModel.enableCumulativeLayerOrderBL2TR = true;
			}

			// Set after every branch, so each returned model, including the fallback, reports the
			// requested type, which GetHashCode then returns.
			obstacleModel.type = obstacleType;
			return obstacleModel;
		}
	}
}
