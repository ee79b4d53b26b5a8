/*
 * Debug tool that edits the live board when a square is clicked. It reads DebugManager's current
 * action mode and then applies a booster, replaces the square's contents with a special drop or an
 * obstacle, adds a carpet or a wall, or erases contents. Every edit goes through the booster,
 * drop, obstacle, container, carpet or wall manager and is keyed by the square's position.
 * SetSquare must be called before any click, since every branch reads the stored model.
 */
using UnityEngine;

namespace Match3
{
    public class SquareDebugActionComponent : MonoBehaviour
    { 
        private SquareModel model;
        /// <summary>
        /// Counts RandomDrop clicks on this square so that successive clicks cycle through drop
        /// types.
        /// </summary>
        private int randomDropIndex = 0;

        public void SetSquare(SquareModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// At most one branch runs per click, chosen by the mode; a mode not listed here leaves the
        /// board unchanged.
        /// </summary>
        void OnMouseDown()
        {
            if (DebugManager.Instance.actionMode == DebugActionMode.Hammer)
            {
                // An unusable hammer target is ignored silently, whereas the rainbow hammer below
                // shows a not-usable tween.
                if (BoosterManager.Instance.CanUseHammerOn(model.pos))
                {
                    BoosterManager.Instance.UseHammerOn(model.pos);
                }
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.RainbowHammer)
            {
                if (BoosterManager.Instance.CanUseRainbowHammerOn(model.pos))
                {
                    BoosterManager.Instance.UseRainbowHammerOn(model.pos);
                }
                else
                {
                    BoosterManager.Instance.CreateRainbowNotUsableTween(model.pos);
                }
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Bomb)
            {
                // The whole container is removed first, so the special drop is created on an empty
                // square; Fireworks, Rainbow, Plane and RandomDrop follow the same order.
                ClearSquare();
                DropManager.Instance.CreateDrop(model.pos, DropType.Bomb, true);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.FireworkH)
            {
                ClearSquare();
                DropManager.Instance.CreateDrop(model.pos, DropType.FireworkHorizontal, true);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.FireworkV)
            {
                ClearSquare();
                DropManager.Instance.CreateDrop(model.pos, DropType.FireworkVertical, true);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Rainbow)
            {
                ClearSquare();
                DropManager.Instance.CreateDrop(model.pos, DropType.Rainbow, true);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Plane)
            {
                ClearSquare();
                DropManager.Instance.CreateDrop(model.pos, DropType.Plane, true);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.RandomDrop)
            {
                ClearSquare();
                // Maps the click count to enum values 1 to 6 in turn: the first click gives (0 %
                // 6) + 1 = 1, the sixth gives 6, and the seventh wraps back to 1.
                DropManager.Instance.CreateDrop(model.pos, (DropType)((randomDropIndex % 6) + 1), true);
                randomDropIndex++;
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Obstacle)
            {
                // The container is removed only when an obstacle is present, so a square holding
                // just a drop keeps its container when Box4 is created; the BlackBox, IceCube,
                // Chain, Coconut and Honey branches work the same way.
                if (model.HasObstacle())
                {
                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                }

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Box4);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.BlackBox)
            {
                if (model.HasObstacle())
                {
                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                }

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.BlackBox4);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.IceCube)
            {
                if (model.HasObstacle())
                {
                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                }

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.IceCube2);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.BreadsterDouble)
            {
                // Removes the container at this square unconditionally, whatever it holds, before
                // creating the obstacle.
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.BreadsterDouble1);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.BreadsterSingle)
            {
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.BreadsterSingle);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Chain)
            {
                if (model.HasObstacle())
                {
                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                }

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Chain2);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Coconut)
            {
                if (model.HasObstacle())
                {
                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                }

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Coconut3);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Stone)
            {
                // Stone and Barrel clear through ClearSquare, so a container holding only a drop
                // is removed too.
                ClearSquare();
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Stone3);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Barrel)
            {
                ClearSquare();
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Barrel3);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Honey)
            {
                if (model.HasObstacle())
                {
                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                }

                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Honey1);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Almond)
            {
                ClearSquare();
                // Creates the Almond drop first and then the Honey1 obstacle at the same position.
                DropManager.Instance.CreateDrop(model.pos, DropType.Almond, true);
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Honey1);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Jam)
            {
                ClearSquare();
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Jam1);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Carpet)
            {
                // Leaves the square's drop and obstacle untouched before adding the carpet.
                CarpetManager.Instance.CreateCarpetAt(model.pos);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Garland)
            {
                ClearSquare();
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Garland4);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.Candle)
            {
                // Candle and IceCream use the same unconditional container removal as the
                // Breadster modes.
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.Candle2);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.IceCream)
            {
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                ObstacleManager.Instance.CreateObstacle(model.pos, ObstacleType.IceCream1);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.WallBottom)
            {
                // InjectWallChecker runs before each wall creation in all four wall modes.
                WallManager.Instance.InjectWallChecker();
                WallManager.Instance.CreateWall(model.pos, ObstacleType.WallDown);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.WallLeft)
            {
                WallManager.Instance.InjectWallChecker();
                WallManager.Instance.CreateWall(model.pos, ObstacleType.WallLeft);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.WallRight)
            {
                WallManager.Instance.InjectWallChecker();
                WallManager.Instance.CreateWall(model.pos, ObstacleType.WallRight);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.WallUp)
            {
                WallManager.Instance.InjectWallChecker();
                WallManager.Instance.CreateWall(model.pos, ObstacleType.WallUp);
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.EraseAll)
            {
                // Removes the container together with everything in it, whether obstacle or drop.
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
            }
            else if (DebugManager.Instance.actionMode == DebugActionMode.EraseDrop)
            {
                if (model.HasDrop())
                {
                    // Without an obstacle, removing the whole container removes the drop; with
                    // one, only the drop is taken out, so the obstacle stays.
                    if (!model.HasObstacle())
                    {
                        ClearSquare();
                    }
                    else
                    {
                        var container = ContainerManager.Instance.GetContainerController(model);
                        // The drop controller is cleared before its object returns to the pool.
                        // Then both the view reference and the model's drop are nulled, so
                        // controller and model agree the container has no drop.
                        container.dropController.Clear();
                        TrashMan.despawn(container.dropController.gameObject);
                        container.dropController = null;
                        model.container.drop = null;
                    }
                }
            }
        }

        void ClearSquare()
        {
            // Guards the removal, so using a clearing mode on an empty square goes straight to
            // creating the new item.
            if (ContainerManager.Instance.HasContainerAt(model.pos))
            {
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
            }
        }
    }
}
