using System.Collections.Generic;
using System.Linq;
using Host;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Match3
{
    /// <summary>
    /// Starts the game as the host does and plays a level in "Match3Scene": the player's shipped level,
    /// opened as the level-enter popup opens it, or a board drawn in the test, handed over as the level
    /// editor hands one over. Settle checks that nothing threw on the way.
    /// </summary>
    public abstract class Match3Test : GameTest
    {
        protected LevelManager Levels => Get<LevelManager>();

        /// <summary>The exceptions the game logged (an exception in a frame is logged, and the frame goes on).</summary>
        protected readonly List<string> Exceptions = new List<string>();

        protected Match3Test() => Application.logMessageReceived += (message, stack, type) =>
        {
            if (type == LogType.Exception) Exceptions.Add(message + "\n" + stack);
        };

        /// <summary>Starts the game with the player on the level; returns once the map is ready.</summary>
        protected void StartOn(int level)
        {
            StartGame(() => Get<MockScoreManager>().IsReady() && Levels.IsReady() && Get<LifeManager>().IsReady());
            if (level != 1) Get<MockScoreManager>().SetLevelCheat(level);
        }

        /// <summary>Opens the level-enter popup from the HUD.</summary>
        protected LevelEnterPopup OpenLevelEnter()
        {
            Program.Run("press Hud/PlayButton");
            EngineLoop.Frames(2);
            return Object.FindObjectOfType<LevelEnterPopup>();
        }

        /// <summary>The player on the level opens the match-3 scene from the map; returns once the board takes moves.</summary>
        protected void PlayLevel(int level)
        {
            StartOn(level);
            EnterLevel();
            Assert.Equal(level, Levels.currentLevelNo);
        }

        /// <summary>The match-3 scene opened from the map on the player's level, as the level-enter popup opens it.</summary>
        protected void EnterLevel()
        {
            Reseed();
            Get<LoadingManager>().LoadMatch3Scene();
            WaitForBoard();
        }

        /// <summary>
        /// The random draws start over, so a level is played the same way whatever the start took (it waits on
        /// the server in wall-clock time).
        /// </summary>
        protected static void Reseed() => Random.InitState(12345);

        /// <summary>A board drawn in the test (or a shipped level changed), played as the editor hands a level over.</summary>
        protected void PlayBoard(LevelData level)
        {
            if (Container == null) StartOn(1);
            Levels.editorLevelData = level;
            EnterLevel();
        }

        protected static void WaitForBoard() =>
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Match3 && StateManager.Instance != null && !StateManager.Instance.IsUserActionsLocked(), 10));

        /// <summary>
        /// A level of the rows given top row first, one letter a cell: 1-5 a colour, B bomb, H/V
        /// horizontal/vertical firework, P plane, R rainbow, X a box, S a stone (hit by power-ups only),
        /// '.' a cell without a drop, '#' no cell. The top row spawns colours 1-4; 20 moves, a goal of 99
        /// colour-1 drops.
        /// </summary>
        public static LevelData Board(params string[] rows)
        {
            var level = new LevelData
            {
                width = rows[0].Length, height = rows.Length, moveLimit = 20,
                dropSet = new DropSet { dropTypes = { DropType.Color1, DropType.Color2, DropType.Color3, DropType.Color4 }, dropProbabilities = { 100, 100, 100, 100 } },
                targets = { new TargetData { type = TargetType.Color1, goal = 99 } },
            };
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[0].Length; x++)
                {
                    var c = rows[rows.Length - 1 - y][x];
                    level.squares.Add(new SquareData(x, y, c == '#' ? SquareType.None : SquareType.Base)
                    {
                        drop = new DropData(c >= '1' && c <= '5' ? (DropType)(c - '0') : Letters.TryGetValue(c, out var p) ? p : DropType.None),
                        spawn = y == rows.Length - 1 && c != '#',
                    });
                    if (c == 'X' || c == 'S') Cell(level, x, y).obstacles.Add(new ObstacleData(c == 'X' ? ObstacleType.Box1 : ObstacleType.Stone1));
                }
            }
            return level;
        }

        private static readonly Dictionary<char, DropType> Letters = new Dictionary<char, DropType>
        {
            { 'B', DropType.Bomb }, { 'H', DropType.FireworkHorizontal }, { 'V', DropType.FireworkVertical }, { 'P', DropType.Plane }, { 'R', DropType.Rainbow },
        };

        protected static SquareData Cell(LevelData level, int x, int y) => level.squares.Single(s => s.x == x && s.y == y);

        protected void Swap(int col, int row, SquarePosition direction)
        {
            PlayerControlManager.Instance.OnSwap(SquarePosition.New(col, row), direction);
            Settle();
        }

        protected void DoubleTap(int col, int row)
        {
            PlayerControlManager.Instance.OnDoubleClick(SquarePosition.New(col, row));
            Settle();
        }

        /// <summary>Runs until the board is still (no animation, no locked square) and checks that nothing threw on the way.</summary>
        protected void Settle()
        {
            Assert.True(EngineLoop.RunUntil(() => AnimationTracker.Instance.GetRegisteredAnimaitonCount() == 0 && BoardManager.Instance.PrintLocks().Length == 0, 10));
            Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));
        }

        protected static DropType DropAt(int col, int row)
        {
            var square = SquarePosition.New(col, row).squareModel;
            return square.HasDrop() ? square.container.drop.type : DropType.None;
        }

        /// <summary>The drops of a 5x5 board, bottom row first.</summary>
        protected static List<DropType> Drops() => Enumerable.Range(0, 25).Select(i => DropAt(i % 5, i / 5)).ToList();

        protected static ObstacleType ObstacleAt(int col, int row) =>
            ObstacleManager.Instance.GetPriorObstacle(SquarePosition.New(col, row))?.type ?? ObstacleType.None;

        protected static int Moves => LimitManager.Instance.GetRemainingMoves();

        /// <summary>How far the level's goal of the type has come.</summary>
        protected static int Goal(TargetType type) => TargetManager.Instance.currentTargets.Single(t => t.targetType == type).current;

        /// <summary>The cell the player sees at the board position (its SquareView takes the mouse).</summary>
        protected static GameObject CellObject(int col, int row)
        {
            var position = (Vector3)BoardManager.Instance.SquarePositionToRealGlobalPosition(SquarePosition.New(col, row));
            return Object.FindObjectsOfType<SquareView>().Single(s => s.transform.position == position).gameObject;
        }

        /// <summary>A tap on the cell: the mouse pressed and released on it.</summary>
        protected static void Tap(int col, int row)
        {
            EngineLoop.MouseDown(CellObject(col, row));
            EngineLoop.Frame();
            EngineLoop.MouseUp();
        }

        protected static bool Shown(string name) => Display.Find(name) != null;
    }
}
