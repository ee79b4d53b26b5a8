using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Walls between neighbouring squares: built from the level's wall obstacles, asked whether
    /// they block a swap, a fall or a hit, and broken by power-ups. Every wall is stored under
    /// both of its squares, so it blocks in both directions.
    /// </summary>
    public class WallManager : MonoBehaviour
    {
        public static WallManager Instance;

        public GameObject wallPrefab;
        public Transform wallsRoot;
        public WallConnectorsController wallConnectorsController;

        private Dictionary<SquarePosition, Dictionary<SquarePosition, WallModel>> wallModels = new Dictionary<SquarePosition, Dictionary<SquarePosition, WallModel>>();
        private Dictionary<WallModel, WallController> wallControllers = new Dictionary<WallModel, WallController>();

        /// <summary>
        /// Blocks nothing until a level with walls injects the real checker.
        /// </summary>
        private IWallBlockChecker wallBlockChecker = new NullWallBlockChecker();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Places the views of the walls LevelModelFactory created for the level.
        /// </summary>
        public void InitLevel(LevelModel level)
        {
            foreach (var wallModel in level.walls)
            {
                CreateWallObject(wallModel);
            }
        }

        /// <summary>
        /// The wall on the given side of position, e.g. WallUp between position and the square
        /// above. Returns null for a type that is not a wall, or for a wall already there (a
        /// WallRight of one square is the WallLeft of the next).
        /// </summary>
        public WallModel CreateWallModel(SquarePosition position, ObstacleType wallType)
        {
            var wallModel = WallModelFactory.Create(wallType, position);
            if (wallModel.secondaryPosition == null || GetWall(wallModel.primaryPosition, wallModel.secondaryPosition) != null)
            {
                return null;
            }

            AddWall(wallModel.primaryPosition, wallModel.secondaryPosition, wallModel);
            AddWall(wallModel.secondaryPosition, wallModel.primaryPosition, wallModel);
            return wallModel;
        }

        /// <summary>
        /// A wall placed during play (debug tools): model and view at once.
        /// </summary>
        public void CreateWall(SquarePosition position, ObstacleType wallType)
        {
            var wallModel = CreateWallModel(position, wallType);
            if (wallModel != null)
            {
                CreateWallObject(wallModel);
            }
        }

        /// <summary>
        /// Switches the blocking checks to the walls held here; walls added later are seen too.
        /// </summary>
        public void InjectWallChecker()
        {
            wallBlockChecker = new WallBlockChecker(wallModels);
        }

        public bool IsWallBlockingBetween(SquarePosition from, SquarePosition to)
        {
            return wallBlockChecker.IsWallBlockingBetween(from, to);
        }

        /// <summary>
        /// Damages the wall between two neighbouring squares, if there is one.
        /// </summary>
        public void DecreaseWallBetween(SquarePosition a, SquarePosition b)
        {
            var wallModel = wallBlockChecker.GetWallBetween(a, b);
            if (wallModel != null)
            {
                DecreaseWall(wallModel);
            }
        }

        /// <summary>
        /// The walls around the square itself.
        /// </summary>
        public void TriggerBaseWallPositions(SquarePosition position)
        {
            TriggerRing(position, 0);
        }

        /// <summary>
        /// The walls around the eight squares next to position, the first ring of a bomb.
        /// </summary>
        public void TriggerFirstRingWallPositions(SquarePosition position)
        {
            TriggerRing(position, 1);
        }

        /// <summary>
        /// The walls around the squares two steps away, the bomb's second ring (no corners).
        /// </summary>
        public void TriggerSecondRingWallPositions(SquarePosition position)
        {
            TriggerRing(position, 2);
        }

        /// <summary>
        /// The walls around the squares three steps away plus the (2,2) corners, the double bomb's
        /// outer ring.
        /// </summary>
        public void TriggerThirdRingWallPositions(SquarePosition position)
        {
            TriggerRing(position, 3);
        }

        /// <summary>
        /// Damages every wall on the active board area once.
        /// </summary>
        public void TriggerAllWalls()
        {
            var walls = new HashSet<WallModel>();
            foreach (var wallsOfSquare in wallModels.Values)
            {
                walls.UnionWith(wallsOfSquare.Values);
            }

            foreach (var wallModel in walls)
            {
                if (BoardManager.Instance.ValidatePosition(wallModel.primaryPosition) || BoardManager.Instance.ValidatePosition(wallModel.secondaryPosition))
                {
                    DecreaseWall(wallModel);
                }
            }
        }

        public void Clear()
        {
            foreach (var wallController in wallControllers.Values)
            {
                if (wallController != null)
                {
                    Destroy(wallController.gameObject);
                }
            }

            wallControllers.Clear();
            wallModels.Clear();
            wallConnectorsController.Clear();
            wallBlockChecker = new NullWallBlockChecker();
        }

        /// <summary>
        /// Ring n holds the offsets whose larger coordinate is n while the smaller is at most 1;
        /// an offset with both coordinates above 1 belongs one ring further out, so (2,2) is in
        /// ring 3, as in the bomb's blast.
        /// </summary>
        private void TriggerRing(SquarePosition center, int ring)
        {
            for (int col = -ring; col <= ring; col++)
            {
                for (int row = -ring; row <= ring; row++)
                {
                    int far = Mathf.Max(Mathf.Abs(col), Mathf.Abs(row));
                    int near = Mathf.Min(Mathf.Abs(col), Mathf.Abs(row));
                    if ((near <= 1 ? far : far + 1) == ring)
                    {
                        var position = SquarePosition.New(center.col + col, center.row + row);
                        DecreaseWallBetween(position, position + SquarePosition.Up);
                        DecreaseWallBetween(position, position + SquarePosition.Down);
                        DecreaseWallBetween(position, position + SquarePosition.Left);
                        DecreaseWallBetween(position, position + SquarePosition.Right);
                    }
                }
            }
        }

        /// <summary>
        /// A wall loses one durability; at zero it stops blocking at once and its view plays the
        /// destroy animation, redrawing the corner connectors midway.
        /// </summary>
        private void DecreaseWall(WallModel wallModel)
        {
            wallModel.durability--;
            if (wallModel.durability > 0)
            {
                return;
            }

            wallModels[wallModel.primaryPosition].Remove(wallModel.secondaryPosition);
            wallModels[wallModel.secondaryPosition].Remove(wallModel.primaryPosition);

            if (wallControllers.TryGetValue(wallModel, out var wallController))
            {
                wallControllers.Remove(wallModel);
                wallController.AnimateDestroy(() => UpdateConnectors(wallModel), () => Destroy(wallController.gameObject));
            }
        }

        private WallModel GetWall(SquarePosition from, SquarePosition to)
        {
            return wallModels.TryGetValue(from, out var walls) && walls.TryGetValue(to, out var wallModel) ? wallModel : null;
        }

        private void AddWall(SquarePosition from, SquarePosition to, WallModel wallModel)
        {
            if (!wallModels.ContainsKey(from))
            {
                wallModels.Add(from, new Dictionary<SquarePosition, WallModel>());
            }

            wallModels[from][to] = wallModel;
        }

        /// <summary>
        /// The view sits on the edge between the two squares.
        /// </summary>
        private void CreateWallObject(WallModel wallModel)
        {
            Vector3 primary = BoardManager.Instance.SquarePositionToRealGlobalPosition(wallModel.primaryPosition);
            Vector3 secondary = BoardManager.Instance.SquarePositionToRealGlobalPosition(wallModel.secondaryPosition);

            var wallObject = Instantiate(wallPrefab, (primary + secondary) / 2f, Quaternion.identity, wallsRoot);
            var wallController = wallObject.GetComponent<WallController>();
            wallController.SetModel(wallModel);
            wallControllers.Add(wallModel, wallController);

            UpdateConnectors(wallModel);
        }

        private void UpdateConnectors(WallModel wallModel)
        {
            wallConnectorsController.UpdateConnectorsAt(wallModel.primaryPosition);
            wallConnectorsController.UpdateConnectorsAt(wallModel.secondaryPosition);
        }
    }
}
