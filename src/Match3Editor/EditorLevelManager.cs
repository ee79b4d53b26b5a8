/*
 * Moves level data between the editor board, PlayerPrefs and the game scene. GenerateLevel reads
 * the board, targets, drop set and panels into a LevelData, and GenerateBoard pushes a LevelData
 * back into them. Static fields carry the current level and two flags across scene loads: the New
 * overloads set them and reload the editor scene, and Start then builds the carried level or
 * reloads the last started one. ExpandLevelData adds a one-cell ring of empty squares around a
 * level and is applied to newly created and reloaded levels.
 */
using System.Diagnostics;
using Match3;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Match3Editor
{
    public class EditorLevelManager : MonoBehaviour
    {
        [SerializeField] private ServerLoadPanel ServerLoadPanel;
        [SerializeField] private Board Board;
        [SerializeField] private TargetArea Targets;
        [SerializeField] private DropSets DropSets;
        [SerializeField] private FileManager FileManager;
        [SerializeField] private Text LevelNameText;
        /// <summary>
        /// These flags are static so they survive the scene reloads started by New and StartMatch3.
        /// IsLoadLast starts true, so the first editor load restores the last started level.
        /// </summary>
        private static bool IsLoadLast = true;
        private static bool IsLoadStaticData;
        /// <summary>
        /// Shared by all instances and kept between scenes; it stays null until a level is created,
        /// loaded or set.
        /// </summary>
        private static Level _level;


        void Start()
        {
            LevelNameText.text = "New Level";
            // The flag is cleared after use, so only the first Start after New(Level, bool) builds
            // the carried level.
            if (IsLoadStaticData)
            {
                if (_level.id > 0)
                {
                    LevelNameText.text = $"Panel id:{_level.id} Level no:{_level.levelNo} {_level.group}";
                }

                GenerateBoard(_level.data);
                IsLoadStaticData = false;
            }
            else
            {
                if (IsLoadLast)
                {
                    LoadLast();
                }
                else
                {
                    // This branch runs on the editor load after one that consumed a carried level,
                    // because New(Level, bool) clears IsLoadLast and Start resets only
                    // IsLoadStaticData. That load skips restoring and turns LoadLast back on for
                    // later loads.
                    IsLoadLast = true;
                }
            }
        }

        public LevelData GenerateLevel()
        {
            // realtimeSinceStartup ignores timeScale, so the logged duration is in real seconds.
            var stopWatch = Time.realtimeSinceStartup;
            var level = new LevelData();
            level.width = ServiceLocator.Instance.Board.GetDataWidth();
            level.height = ServiceLocator.Instance.Board.GetDataHeight();
            level.moveLimit = Targets.GetLimit();
            level.activateBoostersAt = Targets.GetBoosterActivationMove();
            level.targets = Targets.GetTargets();
            level.dropSet = DropSets.GetDropSet();
            // The out parameters replace the new LevelData's square, gnome and block lists;
            // portals are replaced on the next line.
            Board.GetSquaresAndGnomes(level.width, level.height, out level.squares, out level.gnomes, out level.blocks);
            Board.GetPortals(level.width, level.height, out level.portals);

            level.limitData = ServiceLocator.Instance.AllTools.GetLimitData();

            level.tutorials = ServiceLocator.Instance.TutorialPanel.GetTutorialData();
            level.boardAreas = ServiceLocator.Instance.MultiBoardPanel.GetData();

            Debug.Log("Leveldata generated in " + (Time.realtimeSinceStartup - stopWatch) + " seconds.");
            return level;
        }

        public void GenerateBoard(LevelData level)
        {
            ServiceLocator.Instance.BoardBackground.InitBoard(level.width, level.height);
            ServiceLocator.Instance.LimitArea.gameObject.SetActive(false);
            var stopWatch = Time.realtimeSinceStartup;
            Targets.SetLimit(level.moveLimit);
            Targets.SetBoosterActivationMove(level.activateBoostersAt);
            Targets.SetTargets(level.targets);
            DropSets.SetDropSet(level.dropSet);
            Board.SetSquares(level.squares);
            Board.SetGnomes(level.gnomes);
            Board.SetBlocks(level.blocks);
            Board.SetPortals(level.portals);
            ServiceLocator.Instance.TutorialPanel.SetTutorialData(level.tutorials);
            ServiceLocator.Instance.AllTools.SetLimitData(level.limitData);
            ServiceLocator.Instance.MultiBoardPanel.SetData(level.boardAreas);
            Debug.Log("Board generated in " + (Time.realtimeSinceStartup - stopWatch) + " seconds.");
        }

        public void StartMatch3()
        {
            if (_level == null)
            {
                _level = new Level();
            }

            _level.data = GenerateLevel();

            var path = Application.persistentDataPath + "/Last.json";
            var json = JsonConvert.SerializeObject(_level, Formatting.Indented);
            // The whole Level, including id and metadata, is stored as indented JSON under this
            // key, which LoadLast and PrintLastStartedData read back.
            PlayerPrefs.SetString("LastStartedLevel", json);
            PlayerPrefs.Save();

            // The game scene receives the data through the LevelManager singleton, set before the
            // scene switch.
            LevelManager.Instance.editorLevelData = _level.data;
            SceneManager.LoadScene("Match3Scene");
            // Passing a null texture restores the default system cursor.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        public void New(Level level, bool expandLevel)
        {
            if (expandLevel)
            {
                // ExpandLevelData changes the object in place and returns it, so the caller's
                // LevelData gains the border too.
                level.data = ExpandLevelData(level.data);
            }
            
            // These two flags make the next Start build this level instead of loading the last
            // started one.
            IsLoadLast = false;
            IsLoadStaticData = true;
            _level = level;
            SceneManager.LoadScene("Match3EditorScene");
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        /// <summary>
        /// Builds a width×height grid of base squares without drops, one Color1 target of 15, 15
        /// moves and the default drop set. For example, New(7, 9) makes 63 squares, and the
        /// expansion then adds 36 border squares for a 9×11 grid.
        /// </summary>
        public void New(int width, int height)
        {
            _level = new Level();
            _level.data = new LevelData();
            _level.data.width = width;
            _level.data.height = height;
            _level.data.limitData = new LimitData();
            _level.data.dropSet = DropSet.DefaultSet();
            _level.data.targets.Add(new TargetData(TargetType.Color1, 15));
            _level.data.moveLimit = 15;
            _level.data.activateBoostersAt = 0;
            for (var i = 0; i < width; i++)
            {
                for (var j = 0; j < height; j++)
                {
                    var squareData = new SquareData(i, j, SquareType.Base);
                    squareData.drop = new DropData(DropType.None);
                    _level.data.squares.Add(squareData);
                }
            }

            // Passes true because this grid has no border yet, so the new level is expanded.
            New(_level, true);
        }

        /// <summary>
        /// Reloads the editor scene with flags that make Start restore the last started level from
        /// PlayerPrefs.
        /// </summary>
        public void New()
        {
            IsLoadLast = true;
            IsLoadStaticData = false;
            SceneManager.LoadScene("Match3EditorScene");
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        public void LoadLast()
        {
            if (PlayerPrefs.HasKey("LastStartedLevel"))
            {
                var json = PlayerPrefs.GetString("LastStartedLevel");
                _level = JsonConvert.DeserializeObject<Level>(json);
                if (_level.id > 0)
                {
                    LevelNameText.text = $"Panel id:{_level.id} Level no:{_level.levelNo} {_level.group}";
                }

                // Each load of the stored JSON adds the one-cell border once before the board is
                // built.
                _level.data = ExpandLevelData(_level.data);
                GenerateBoard(_level.data);
            }
            else
            {
                Debug.Log("There is no last file.");
            }
        }

        public void SetLevel(Level level)
        {
            _level = level;
            if (_level.id > 0)
            {
                LevelNameText.text = $"Panel id:{_level.id} Level no:{_level.levelNo} {_level.group}";
            }
        }

        public Level GetLevel()
        {
            return _level;
        }

        public void OpenServerPanel()
        {
            // Init receives the current level when one exists; otherwise the panel opens through
            // the parameterless Init.
            if (_level != null)
            {
                ServerLoadPanel.Init(_level);
            }
            else
            {
                ServerLoadPanel.Init();
            }

            ServerLoadPanel.gameObject.SetActive(true);
        }

        public void SaveNow()
        {
            // A level with a positive id goes straight to SaveOrUpdate. A missing level, or one
            // with an id of 0 or less, opens the server panel instead.
            if (_level != null && _level.id > 0)
            {
                ServerLoadPanel.SaveOrUpdate(_level);
            }
            else
            {
                OpenServerPanel();
            }
        }

        /// <summary>
        /// ContextMenu adds this to the component's Inspector menu, where it prints the stored JSON
        /// to the console.
        /// </summary>
        [ContextMenu("PrintLastStartedData"), ExecuteInEditMode]
        public void PrintLastStartedData()
        {
            if (PlayerPrefs.HasKey("LastStartedLevel"))
            {
                var data = PlayerPrefs.GetString("LastStartedLevel");
                Debug.Log(data);
            }
            else
            {
                Debug.Log("Data not found.");
            }
        }

        /// <summary>
        /// Adds a one-cell border. Width and height each grow by 2, every square, gnome and block
        /// moves +1 on both axes, and the new ring is filled with SquareType.None squares. A 3×3
        /// level becomes 5×5, its old (0,0) becomes (1,1), and 16 border squares are added.
        /// </summary>
        public LevelData ExpandLevelData(LevelData levelData)
        {
            levelData.width += 2;
            levelData.height += 2;

            foreach (var squareData in levelData.squares)
            {
                squareData.x++;
                squareData.y++;
            }

            foreach (var gnomeData in levelData.gnomes)
            {
                gnomeData.x++;
                gnomeData.y++;
            }

            foreach (var blockData in levelData.blocks)
            {
                blockData.x++;
                blockData.y++;
            }
            
            // A portal side not placed stays at -1,-1.
            foreach (var blockData in levelData.portals)
            {
                // Each portal side is shifted on its own, so a side that was never placed keeps
                // its -1,-1 marker.
                if (blockData.inX >= 0 && blockData.inY >= 0)
                {
                    blockData.inX++;
                    blockData.inY++;
                }
                if (blockData.outX >= 0 && blockData.outY >= 0)
                {
                    blockData.outX++;
                    blockData.outY++;
                }
            }

            for (int i = 0; i < levelData.width; i++)
            {
                for (int j = 0; j < levelData.height; j++)
                {
                    // The loop uses the already grown size, so i == 0 and i == width-1 are the new
                    // outer columns.
                    if (i == 0 || i == levelData.width - 1 || j == 0 || j == levelData.height - 1)
                    {
                        levelData.squares.Add(new SquareData(i, j, SquareType.None));
                    }
                }
            }

            return levelData;
        }
    }
}
