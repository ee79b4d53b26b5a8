using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Refills the board: spawn points make new pieces (from their spawn pattern, the level's
    /// limited drops and the level's drop set) and portals carry pieces from their entry square to
    /// their exit square. For gravity a portal exit counts as a spawn point fed by its entry.
    /// </summary>
    public class SpawnManager : MonoBehaviour
    {
        public static SpawnManager Instance;

        public GameObject portalPrefab;
        public GameObject generatorPrefab;
        public Transform spawnRoot;

        /// <summary>
        /// Seconds a piece spends inside a portal between shrinking at the entry and growing at the
        /// exit.
        /// </summary>
        public float portalTransferTime = 0.1f;

        private List<SquarePosition> spawnPoints = new List<SquarePosition>();
        private Dictionary<SquarePosition, SquarePosition> portalExits = new Dictionary<SquarePosition, SquarePosition>();
        private Dictionary<SquarePosition, SquarePosition> portalEntries = new Dictionary<SquarePosition, SquarePosition>();
        private Dictionary<SquarePosition, GeneratorController> generators = new Dictionary<SquarePosition, GeneratorController>();
        private List<GameObject> spawnObjects = new List<GameObject>();
        private HashSet<DropType> limitedDrops = new HashSet<DropType>();
        private DropSet dropSet;
        private bool additionalDropMode;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Reads the level's spawn points, portals and drop limits and places the portal and
        /// generator views.
        /// </summary>
        public void Init(LevelModel level)
        {
            dropSet = level.dropSet;

            foreach (var square in level.squares.Values)
            {
                if (square.type != SquareType.None && square.isSpawnPoint)
                {
                    spawnPoints.Add(square.pos);

                    if (square.spawnPattern != null && square.spawnPattern.isGenerator)
                    {
                        var generator = CreateObject(generatorPrefab, square.pos + SquarePosition.Up).GetComponent<GeneratorController>();
                        generator.SetPattern(square.spawnPattern);
                        generators.Add(square.pos, generator);
                    }
                }
            }

            foreach (var portal in level.portals)
            {
                portalExits[portal.inPosition] = portal.outPosition;
                portalEntries[portal.outPosition] = portal.inPosition;
                CreateObject(portalPrefab, portal.inPosition).GetComponent<PortalController>().SetModel(portal, true);
                CreateObject(portalPrefab, portal.outPosition).GetComponent<PortalController>().SetModel(portal, false);
            }

            var limitData = LevelManager.Instance.currentLevelData.limitData;
            if (limitData != null)
            {
                foreach (var dropLimit in limitData.dropLimits)
                {
                    limitedDrops.Add(dropLimit.dropType);
                }
            }
        }

        public bool IsSpawnPoint(SquarePosition position)
        {
            return spawnPoints.Contains(position) || IsPortalOutPoint(position);
        }

        public bool IsPortalInPoint(SquarePosition position)
        {
            return portalExits.ContainsKey(position);
        }

        public bool IsPortalOutPoint(SquarePosition position)
        {
            return portalEntries.ContainsKey(position);
        }

        public SquarePosition GetPortalInPointOf(SquarePosition position)
        {
            return portalEntries[position];
        }

        /// <summary>
        /// Drops whose count the level caps (LimitData), e.g. the cookies of a cookie goal.
        /// </summary>
        public bool IsLimitedDrop(DropType type)
        {
            return limitedDrops.Contains(type);
        }

        /// <summary>
        /// Stops the spawn points (while a rainbow clears the board): a disabled one makes nothing
        /// and gravity no longer counts it as a source.
        /// </summary>
        public void DisableAllSpawners()
        {
            foreach (var position in spawnPoints)
            {
                position.squareModel.isSpawnPoint = false;
            }
        }

        /// <summary>
        /// Starts the spawn points again and refills the empty ones.
        /// </summary>
        public void EnableAllSpawners()
        {
            foreach (var position in spawnPoints)
            {
                position.squareModel.isSpawnPoint = true;
            }

            GravityManager.Instance.CheckSquareGravities(new List<SquarePosition>(spawnPoints));
        }

        /// <summary>
        /// Once the level is won, spawn points make only plain drops, drawn from all six colours
        /// with equal chance, so the bonus phase makes few new matches.
        /// </summary>
        public void SetAdditionalDropMode()
        {
            additionalDropMode = true;
        }

        /// <summary>
        /// Makes a piece on an empty, unlocked spawn point and lets it fall. At a portal exit the
        /// piece comes through the portal instead.
        /// </summary>
        public void ActSpawner(SquarePosition position)
        {
            if (IsPortalOutPoint(position))
            {
                ActPortal(GetPortalInPointOf(position));
                return;
            }

            var square = BoardManager.Instance.GetSquare(position);
            if (!square.isSpawnPoint || !square.IsEmpty() || BoardManager.Instance.IsLocked(position))
            {
                return;
            }

            var dropType = DropType.RandomColor;
            var obstacleType = ObstacleType.None;

            if (additionalDropMode)
            {
                dropType = dropSet.GetRandomDropType(true);
            }
            else
            {
                ChooseSpawn(square.spawnPattern, ref dropType, ref obstacleType);
            }

            DropManager.Instance.CreateDrop(position, dropType, false);
            if (obstacleType != ObstacleType.None)
            {
                ObstacleManager.Instance.CreateObstacleModel(square, obstacleType);
                ObstacleManager.Instance.CreateObstacleObjectsFromModel(position);
            }

            bool isGenerator = generators.TryGetValue(position, out var generator);
            ContainerManager.Instance.GetContainerController(square).AnimateSpawn(isGenerator, ObstacleManager.Instance.IsGeneratorType(obstacleType));
            if (isGenerator)
            {
                generator.AnimateSpawn(square.container.drop.type, new List<ObstacleType> { obstacleType });
            }

            GravityManager.Instance.CheckSquareGravity(position);
        }

        /// <summary>
        /// The next item of the spawn pattern, which a limited drop or obstacle may replace by its
        /// immediate chance when the pattern allows it. Anything past its board or level limit
        /// falls back to a random colour and no obstacle.
        /// </summary>
        private void ChooseSpawn(SpawnPatternModel spawnPattern, ref DropType dropType, ref ObstacleType obstacleType)
        {
            if (spawnPattern != null)
            {
                var item = spawnPattern.PopItem();
                dropType = item.dropType;
                obstacleType = item.obstacleType;

                if (spawnPattern.isImmediateSpawnAvailable)
                {
                    var immediateDrop = LimitManager.Instance.GetImmediateDropType();
                    if (immediateDrop != DropType.None)
                    {
                        dropType = immediateDrop;
                    }

                    var immediateObstacle = LimitManager.Instance.GetImmediateObstacleType();
                    if (immediateObstacle != ObstacleType.None)
                    {
                        obstacleType = immediateObstacle;
                    }
                }
            }

            if (dropType != DropType.RandomColor && (!LimitManager.Instance.CheckBoardLimit(dropType) || !LimitManager.Instance.CheckLevelLimit(dropType)))
            {
                dropType = DropType.RandomColor;
            }

            if (obstacleType != ObstacleType.None && (!LimitManager.Instance.CheckBoardLimit(obstacleType) || !LimitManager.Instance.CheckLevelLimit(obstacleType)))
            {
                obstacleType = ObstacleType.None;
            }
        }

        /// <summary>
        /// Carries the piece on the portal entry at position to the empty exit. The piece belongs
        /// to the exit at once; its view shrinks into the entry, moves and grows out of the exit,
        /// and both squares stay locked meanwhile. Returns false when nothing can pass.
        /// </summary>
        public bool ActPortal(SquarePosition position)
        {
            if (!portalExits.TryGetValue(position, out var exit))
            {
                return false;
            }

            var entrySquare = BoardManager.Instance.GetSquare(position);
            var exitSquare = BoardManager.Instance.GetSquare(exit);
            if (!entrySquare.CanMove() || !exitSquare.IsEmpty() || BoardManager.Instance.IsLocked(position) || BoardManager.Instance.IsLocked(exit))
            {
                return false;
            }

            var container = ContainerManager.Instance.GetContainerController(entrySquare);
            var lockKey = position + "Portal" + exit;
            BoardManager.Instance.LockSquare(position, lockKey);
            BoardManager.Instance.LockSquare(exit, lockKey);
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(container.gameObject, "Portal " + lockKey);

            exitSquare.container = entrySquare.container;
            entrySquare.container = null;
            GravityManager.Instance.SetUnstable(exit);

            container.AnimatePortalIn();
            DOTween.Sequence().AppendInterval(portalTransferTime).OnComplete(() =>
            {
                container.transform.position = BoardManager.Instance.SquarePositionToRealGlobalPosition(exit);
                container.AnimatePortalOut();

                BoardManager.Instance.UnlockSquare(position, lockKey);
                BoardManager.Instance.UnlockSquare(exit, lockKey);
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);

                GravityManager.Instance.CheckSquareGravity(position);
                // A piece that stays on the exit has landed there and may complete a match.
                if (!GravityManager.Instance.CheckSquareGravity(exit) && GravityManager.Instance.IsStable(exit))
                {
                    MatchManager.Instance.CheckLocalMatch(exit);
                }
            });

            return true;
        }

        public void Clear()
        {
            foreach (var spawnObject in spawnObjects)
            {
                Destroy(spawnObject);
            }

            spawnObjects.Clear();
            spawnPoints.Clear();
            portalExits.Clear();
            portalEntries.Clear();
            generators.Clear();
            limitedDrops.Clear();
            additionalDropMode = false;
        }

        private GameObject CreateObject(GameObject prefab, SquarePosition position)
        {
            var spawnObject = Instantiate(prefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity, spawnRoot);
            spawnObjects.Add(spawnObject);
            return spawnObject;
        }
    }
}
