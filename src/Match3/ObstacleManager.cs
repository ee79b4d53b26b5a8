/*
 * Builds and maintains obstacles on board squares. Obstacle models live in each square's
 * container, and matching view objects are spawned from pooled prefabs through TrashMan. Each view
 * is registered in the container controller's obstacleControllers dictionary, keyed by its model
 * instance. Level setup calls InitLevel after the models exist, and CreateObstacleModel adds a
 * model together with its LimitManager counter. During play, DecreaseObstacleDurability either
 * removes the top obstacle or swaps it for a model of its decreasedType, keeping the counters, the
 * view and the dictionary keys in step. The other methods map obstacle types to prefabs, target
 * types and families, and refresh the honey, jam and garland border overlays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class ObstacleManager : MonoBehaviour
    {
        #region Variables

        /// <summary>
        /// Static handle set in Awake and used by other managers and by this class's own debug
        /// path.
        /// </summary>
        public static ObstacleManager Instance;

        public Transform staticObstaclesRoot;
        /// <summary>
        /// Border overlays that are refreshed at a position whenever an obstacle of their family is
        /// spawned there, and emptied by Clear.
        /// </summary>
        public HoneyBordersController honeyBordersController;
        public JamBordersController jamBordersController;
        public GarlandBorderController garlandBorderController;

        /// <summary>
        /// Chosen by GetObstaclePrefab. Each prefab is shared by all stages of its family; boxes
        /// switch to a separate prefab when the square's drop is a power-up.
        /// </summary>
        public GameObject boxObstaclePrefab;
        public GameObject boxPowerUpObstaclePrefab;
        public GameObject blackBoxObstaclePrefab;
        public GameObject chainObstaclePrefab;
        public GameObject barrelObstaclePrefab;
        public GameObject stoneObstaclePrefab;
        public GameObject candleObstaclePrefab;
        public GameObject coconutObstaclePrefab;
        public GameObject icecubeObstaclePrefab;
        public GameObject breadsterDoubleObstaclePrefab;
        public GameObject breadsterSingleObstaclePrefab;
        public GameObject honeyObstaclePrefab;
        public GameObject iceCreamObstaclePrefab;
        public GameObject jamObstaclePrefab;
        public GameObject garlandObstaclePrefab;

        #endregion

        #region Main Methods

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Only spawns views: the models must already be in the square containers. Squares without
        /// obstacles are skipped by the HasObstacle check in CreateObstacleObjectsFromModel.
        /// </summary>
        public void InitLevel(LevelModel levelModel)
        {
            foreach (SquareModel squareModel in levelModel.squares.Values)
            {
                CreateObstacleObjectsFromModel(squareModel.pos);
            }
        }

        /// <summary>
        /// Debug path that creates the model first and the views second, because the view step
        /// reads the obstacles back from the square's container. It spawns views for every obstacle
        /// on that square, not only the new one.
        /// </summary>
        [System.Obsolete("This property is obsolete. Use it only for debug.")]
        public void CreateObstacle(SquarePosition position, ObstacleType obstacleType)
        {
            if (obstacleType == ObstacleType.None)
            {
                return;
            }

            // create & add obstacle
            CreateObstacleModel(BoardManager.Instance.GetSquare(position), obstacleType);

            // create obstacle object
            CreateObstacleObjectsFromModel(position);
        }

        /// <summary>
        /// None is ignored. An empty square gets a container first because the obstacle is stored
        /// in square.container. The container is then marked stable, and the obstacle is registered
        /// with LimitManager's counters.
        /// </summary>
        public void CreateObstacleModel(SquareModel square, ObstacleType obstacleType)
        {
            if (obstacleType == ObstacleType.None)
            {
                return;
            }

            // create obstacle
            ObstacleModel obstacleModel = ObstacleModelFactory.Create(obstacleType, square.pos);

            // create container if not exists
            if (square.IsEmpty())
            {
                ContainerManager.Instance.CreateContainerModel(square);
            }

            // add obstacle
            square.container.stable = true;
            square.container.AddObstacleModel(obstacleModel);

            // add limit
            LimitManager.Instance.AddToCounter(square, obstacleType);
        }

        /// <summary>
        /// Spawns a view for every obstacle already in the square's container; a square with no
        /// obstacle returns at once.
        /// </summary>
        public void CreateObstacleObjectsFromModel(SquarePosition position)
        {
            // if square has some obstacle
            SquareModel square = BoardManager.Instance.GetSquare(position);
            if (!square.HasObstacle()) return;
            
            // create container if not exists
            ContainerManager.Instance.CreateContainerObjFromModel(square);
            
            foreach (ObstacleModel obstacleModel in square.container.obstacles)
            {
                Transform obstacleRoot = ContainerManager.Instance.GetContainerContentRoot(square).transform;
                GameObject obstacleObject = TrashMan.spawn(GetObstaclePrefab(obstacleModel.type, square), Vector3.zero, Quaternion.identity);
                // SetParent keeps the world position by default, so the local position and scale
                // are reset afterwards to place the view exactly on the content root.
                obstacleObject.transform.SetParent(obstacleRoot);
                obstacleObject.transform.localPosition = Vector3.zero;
                obstacleObject.transform.localScale = Vector3.one;

                // The model is set before the view refresh so that UpdateView and the sorting
                // order work on this obstacle's data.
                obstacleObject.GetComponent<ObstacleController>().SetModel(obstacleModel);
                obstacleObject.GetComponent<ObstacleController>().UpdateView();
                obstacleObject.GetComponent<ObstacleController>().SetOrderLayer(position);

                // The controller is registered under its model instance. RemoveObstacle and
                // DecreaseObstacleDurability later look it up with that same model, and
                // Dictionary.Add throws if the model is already registered.
                ContainerManager.Instance.GetContainerController(square).obstacleControllers
                    .Add(obstacleModel, obstacleObject.GetComponent<ObstacleController>());
                ContainerManager.Instance.GetContainerController(square).containerView.UpdateView();

                // update honey borders
                if (IsHoney(obstacleModel.type))
                {
                    honeyBordersController.UpdateBordersAt(position);
                }

                // update jam borders
                if (obstacleModel.type == ObstacleType.Jam1)
                {
                    jamBordersController.UpdateBordersAt(position);
                }

                // update garland borders
                if (IsGarland(obstacleModel.type))
                {
                    garlandBorderController.UpdateBordersAt(position);
                }
            }
        }

        /// <summary>
        /// Spawns the view for one given model instead of the whole container and does not create
        /// the container object, so that object must already exist. When borderCheck is false, the
        /// honey and jam border refresh is skipped; garland borders are refreshed either way.
        /// </summary>
        public void CreateObstacleObjectFromModel(SquarePosition position, ObstacleModel obstacleModel,
            bool borderCheck = true)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);

            Transform obstacleRoot = ContainerManager.Instance.GetContainerContentRoot(square).transform;
            GameObject obstacleObject =
                TrashMan.spawn(GetObstaclePrefab(obstacleModel.type, square), Vector3.zero, Quaternion.identity);
            obstacleObject.transform.SetParent(obstacleRoot);
            obstacleObject.transform.localPosition = Vector3.zero;
            obstacleObject.transform.localScale = Vector3.one;

            obstacleObject.GetComponent<ObstacleController>().SetModel(obstacleModel);
            obstacleObject.GetComponent<ObstacleController>().UpdateView();
            obstacleObject.GetComponent<ObstacleController>().SetOrderLayer(position);

            ContainerManager.Instance.GetContainerController(square).obstacleControllers.Add(obstacleModel,
                obstacleObject.GetComponent<ObstacleController>());
            ContainerManager.Instance.GetContainerController(square).containerView.UpdateView();

            // update honey borders
            if (IsHoney(obstacleModel.type) && borderCheck)
            {
                honeyBordersController.UpdateBordersAt(position);
            }

            // update jam borders
            if (obstacleModel.type == ObstacleType.Jam1 && borderCheck)
            {
                jamBordersController.UpdateBordersAt(position);
            }

            // update garland borders
            if (IsGarland(obstacleModel.type))
            {
                garlandBorderController.UpdateBordersAt(position);
            }
        }

        public ObstacleModel GetPriorObstacle(SquarePosition position)
        {
            return GetPriorObstacle(BoardManager.Instance.GetSquare(position));
        }

        /// <summary>
        /// Returns null when the square has no container; otherwise the container decides which
        /// obstacle is on top.
        /// </summary>
        public ObstacleModel GetPriorObstacle(SquareModel square)
        {
            if (!square.IsEmpty())
            {
                return square.container.GetPriorObstacle();
            }

            return null;
        }

        /// <summary>
        /// Finds the first obstacle whose decreasedType equals the new model's type. It moves that
        /// obstacle's view controller under the new model key, then swaps the model in the
        /// container. If the square is empty or nothing matches, nothing changes.
        /// </summary>
        private void ReplaceObstacle(SquarePosition position, ObstacleModel newObstacleModel)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            if (!square.IsEmpty() && square.container.obstacles != null)
            {
                for (int i = 0; i < square.container.obstacles.Count; i++)
                {
                    if (square.container.obstacles[i].decreasedType == newObstacleModel.type)
                    {
                        ObstacleModel oldObstacleModel = square.container.obstacles[i];
                        ObstacleController obstacleController = ContainerManager.Instance
                            .GetContainerController(square).obstacleControllers[oldObstacleModel];

                        // Removing and re-adding re-keys the same controller; without this,
                        // lookups by the new model would fail, and the old model would keep the
                        // view.
                        ContainerManager.Instance.GetContainerController(square)
                            .obstacleControllers.Remove(oldObstacleModel);
                        ContainerManager.Instance.GetContainerController(square)
                            .obstacleControllers.Add(newObstacleModel, obstacleController);

                        square.container.ReplaceObstacleModel(oldObstacleModel, newObstacleModel);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on the top obstacle: it starts that obstacle's destroy animation and
        /// decrements LimitManager's counter for its type. When the square has no obstacle, nothing
        /// happens.
        /// </summary>
        public void RemoveObstacle(SquarePosition position)
        {
            ObstacleModel obstacle = GetPriorObstacle(position);
            if (obstacle != null)
            {
                ContainerController containerController = ContainerManager.Instance.GetContainerController(position);
                ObstacleController obstacleController = containerController.obstacleControllers[obstacle];

                obstacleController.AnimateDestroy(position);

                LimitManager.Instance.DeleteFromCounter(obstacle.type);
            }
        }

        /// <summary>
        /// Returns true when a hit was applied. A hit counts if the obstacle accepts the trigger
        /// source or if the source is Hammer. Durability 1 removes the obstacle; higher durability
        /// replaces it with a fresh model of its decreasedType.
        /// </summary>
        public bool DecreaseObstacleDurability(SquarePosition position, TriggerSource source, DropType sourceType = DropType.None)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            ObstacleModel obstacle = GetPriorObstacle(position);

            if (obstacle != null)
            {
                if (obstacle.CheckTriggerSource(source) || source == TriggerSource.Hammer)
                {
                    if (obstacle.durability == 1)
                    {
                        RemoveObstacle(position);
                        return true;
                    }
                    else
                    {
                        // Breadster stages are not reduced when TargetManager reports no room for
                        // more Breadster with commits; the method then returns false and leaves
                        // the obstacle unchanged.
                        if (obstacle.type == ObstacleType.BreadsterSingle ||
                            obstacle.type == ObstacleType.BreadsterDouble1 ||
                            obstacle.type == ObstacleType.BreadsterDouble2)
                        {
                            if (!TargetManager.Instance.CanAddWithCommits(TargetType.Breadster))
                            {
                                return false;
                            }
                        }

                        // The order matters. The counter moves from the old type to the new one,
                        // and the view animates and takes the new model. Only after that does
                        // ReplaceObstacle re-key the controller and swap the model in the
                        // container.
                        ObstacleModel newObstacleModel =
                            ObstacleModelFactory.Create(obstacle.decreasedType, position);
                        LimitManager.Instance.DeleteFromCounter(obstacle.type);
                        LimitManager.Instance.AddToCounter(square, newObstacleModel.type);

                        ContainerController containerController = ContainerManager.Instance.GetContainerController(square);
                        // Looked up with the old model, which stays the dictionary key until
                        // ReplaceObstacle runs below.
                        containerController.obstacleControllers[obstacle].AnimateDecrease(position);
                        containerController.obstacleControllers[obstacle].SetModel(newObstacleModel);
                        containerController.containerView.UpdateView();

                        ReplaceObstacle(position, newObstacleModel);

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Box stages use the power-up box prefab when the square holds a drop that PowerUpManager
        /// treats as a power-up. Any type not listed, including the Biscuit stages, returns null.
        /// </summary>
        public GameObject GetObstaclePrefab(ObstacleType obstacleType, SquareModel square)
        {
            switch (obstacleType)
            {
                case ObstacleType.Box1:
                case ObstacleType.Box2:
                case ObstacleType.Box3:
                case ObstacleType.Box4:
                case ObstacleType.Box5:
                    {
                        if (square.HasDrop() && PowerUpManager.Instance.IsPowerUp(square.container.drop))
                        {
                            return boxPowerUpObstaclePrefab;
                        }

                        return boxObstaclePrefab;
                    }
                case ObstacleType.BlackBox1:
                case ObstacleType.BlackBox2:
                case ObstacleType.BlackBox3:
                case ObstacleType.BlackBox4:
                case ObstacleType.BlackBox5:
                    return blackBoxObstaclePrefab;
                case ObstacleType.Chain1:
                case ObstacleType.Chain2:
                    return chainObstaclePrefab;
                case ObstacleType.Barrel1:
                case ObstacleType.Barrel2:
                case ObstacleType.Barrel3:
                    return barrelObstaclePrefab;
                case ObstacleType.Stone1:
                case ObstacleType.Stone2:
                case ObstacleType.Stone3:
                    return stoneObstaclePrefab;
                case ObstacleType.Candle1:
                case ObstacleType.Candle2:
                    return candleObstaclePrefab;
                case ObstacleType.Coconut1:
                case ObstacleType.Coconut2:
                case ObstacleType.Coconut3:
                    return coconutObstaclePrefab;
                case ObstacleType.IceCube1:
                case ObstacleType.IceCube2:
                    return icecubeObstaclePrefab;
                case ObstacleType.BreadsterDouble1:
                case ObstacleType.BreadsterDouble2:
                    return breadsterDoubleObstaclePrefab;
                case ObstacleType.BreadsterSingle:
                    return breadsterSingleObstaclePrefab;
                case ObstacleType.Honey1:
                case ObstacleType.Honey2:
                case ObstacleType.Honey3:
                case ObstacleType.Honey4:
                case ObstacleType.Honey5:
                case ObstacleType.Honey6:
                    return honeyObstaclePrefab;
                case ObstacleType.IceCream1:
                    return iceCreamObstaclePrefab;
                case ObstacleType.Jam1:
                    return jamObstaclePrefab;
                case ObstacleType.Garland1:
                case ObstacleType.Garland2:
                case ObstacleType.Garland3:
                case ObstacleType.Garland4:
                    return garlandObstaclePrefab;
            }

            return null;
        }

        /// <summary>
        /// Maps only the first stage of each family, plus Biscuit1; later stages such as Box2, and
        /// any unlisted type, give TargetType.None.
        /// </summary>
        public TargetType GetTargetTypeForObstacle(ObstacleType obstacleType)
        {
            switch (obstacleType)
            {
                case ObstacleType.Box1: return TargetType.Box;
                case ObstacleType.Biscuit1: return TargetType.Biscuit;
                case ObstacleType.Chain1: return TargetType.Chain;
                case ObstacleType.Barrel1: return TargetType.Barrel;
                case ObstacleType.Stone1: return TargetType.Stone;
                case ObstacleType.Candle1: return TargetType.Candle;
                case ObstacleType.Coconut1: return TargetType.Coconut;
                case ObstacleType.IceCube1: return TargetType.IceCube;
                case ObstacleType.Honey1: return TargetType.Honey;
                case ObstacleType.IceCream1: return TargetType.IceCream;
                case ObstacleType.Jam1: return TargetType.Jam;
                case ObstacleType.BlackBox1: return TargetType.BlackBox;
                default: return TargetType.None;
            }
        }

        /// <summary>
        /// Every stage of a family counts as a target only when that family's target type is in the
        /// level's targets and TargetManager can still add more with commits. Garland and any
        /// unlisted types return false.
        /// </summary>
        public bool IsTarget(ObstacleType obstacleType)
        {
            switch (obstacleType)
            {
                case ObstacleType.Box1:
                case ObstacleType.Box2:
                case ObstacleType.Box3:
                case ObstacleType.Box4:
                case ObstacleType.Box5:
                    return TargetManager.Instance.IsTarget(TargetType.Box) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.Box);
                case ObstacleType.BlackBox1:
                case ObstacleType.BlackBox2:
                case ObstacleType.BlackBox3:
                case ObstacleType.BlackBox4:
                case ObstacleType.BlackBox5:
                    return TargetManager.Instance.IsTarget(TargetType.BlackBox) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.BlackBox);
                case ObstacleType.Biscuit1:
                case ObstacleType.Biscuit2:
                case ObstacleType.Biscuit3:
                    return TargetManager.Instance.IsTarget(TargetType.Biscuit) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.Biscuit);
                case ObstacleType.Chain1:
                case ObstacleType.Chain2:
                    return TargetManager.Instance.IsTarget(TargetType.Chain) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.Chain);
                case ObstacleType.Barrel1:
                case ObstacleType.Barrel2:
                case ObstacleType.Barrel3:
                    return TargetManager.Instance.IsTarget(TargetType.Barrel) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.Barrel);
                case ObstacleType.Stone1:
                case ObstacleType.Stone2:
                case ObstacleType.Stone3:
                    return TargetManager.Instance.IsTarget(TargetType.Stone) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.Stone);
                case ObstacleType.Candle1:
                case ObstacleType.Candle2:
                    return TargetManager.Instance.IsTarget(TargetType.Candle) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.Candle);
                case ObstacleType.Coconut1:
                case ObstacleType.Coconut2:
                case ObstacleType.Coconut3:
                    return TargetManager.Instance.IsTarget(TargetType.Coconut) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.Coconut);
                case ObstacleType.IceCube1:
                case ObstacleType.IceCube2:
                    return TargetManager.Instance.IsTarget(TargetType.IceCube) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.IceCube);
                case ObstacleType.BreadsterDouble1:
                case ObstacleType.BreadsterDouble2:
                case ObstacleType.BreadsterSingle:
                    return TargetManager.Instance.IsTarget(TargetType.Breadster) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.Breadster);
                case ObstacleType.Honey1:
                case ObstacleType.Honey2:
                case ObstacleType.Honey3:
                case ObstacleType.Honey4:
                case ObstacleType.Honey5:
                case ObstacleType.Honey6:
                    return TargetManager.Instance.IsTarget(TargetType.Honey) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.Honey);
                case ObstacleType.IceCream1:
                    return TargetManager.Instance.IsTarget(TargetType.IceCream) &&
                           TargetManager.Instance.CanAddWithCommits(TargetType.IceCream);
                case ObstacleType.Jam1:
                    return TargetManager.Instance.IsTarget(TargetType.Jam) && 
                           TargetManager.Instance.CanAddWithCommits(TargetType.Jam);
            }

            return false;
        }

        /// <summary>
        /// True for the six honey stages; this decides whether honey borders are refreshed when a
        /// view spawns.
        /// </summary>
        public bool IsHoney(ObstacleType obstacleType)
        {
            switch (obstacleType)
            {
                case ObstacleType.Honey1:
                case ObstacleType.Honey2:
                case ObstacleType.Honey3:
                case ObstacleType.Honey4:
                case ObstacleType.Honey5:
                case ObstacleType.Honey6:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True for Garland1 through Garland4, whose spawn refreshes the garland borders.
        /// </summary>
        public bool IsGarland(ObstacleType obstacleType)
        {
            switch (obstacleType)
            {
                case ObstacleType.Garland1:
                case ObstacleType.Garland2:
                case ObstacleType.Garland3:
                case ObstacleType.Garland4:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True for the three coconut stages and IceCream1 only.
        /// </summary>
        public bool IsGeneratorType(ObstacleType obstacleType)
        {
            switch (obstacleType)
            {
                case ObstacleType.Coconut1:
                case ObstacleType.Coconut2:
                case ObstacleType.Coconut3:
                case ObstacleType.IceCream1:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Empties only the three border overlays; obstacle models and spawned views are left as
        /// they are.
        /// </summary>
        public void Clear()
        {
            honeyBordersController.Clear();
            jamBordersController.Clear();
            garlandBorderController.Clear();
        }
        #endregion
    }
}
