/*
 * Handles the debug panel's UI controls. Dropdowns change which sprite sets and background are
 * used; buttons toggle square debug views, print lock and animation dumps, spawn random power-ups
 * and step between master levels. Selections are stored as indices that the GetSelected getters
 * read, so views pick up a change when they refresh. Level and popup work goes through the
 * Zenject-injected managers, while board and container work goes through other managers' static
 * Instance fields.
 */
using System;
using System.Collections.Generic;
using Match3.Views;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Match3
{
    /// <summary>
    /// Holds sprite and glow lists set in the inspector; the active set is chosen by the index from
    /// dropSetDropdown.
    /// </summary>
    [Serializable]
    public class DropViewSet
    {
        public List<Sprite> sprites;
        public List<Sprite> glows;
    }

    [Serializable]
    public class BoardSet
    {
        public List<Sprite> sprites;
    }

    public class DebugManager : MonoBehaviour
    {
        [Inject]
        private PopupManager _popupManager;

        [Inject]
        private UnlockManager _unlockManager;

        [Inject]
        private LevelManager _levelManager;

        public static DebugManager Instance;

        public GameObject DebugUI;

        public LevelNameView levelName;

        public Dropdown emptyProbabilityDropdown;
        public Dropdown obstacleProbabilityDropdown;
        public Dropdown dropSetDropdown;
        public Dropdown boardSetDropdown;
        public Dropdown backgroundDropdown;
        /// <summary>
        /// These are percentages: the dropdown handlers store index × 10, so index 3 gives 30.
        /// </summary>
        public int emptySquareProbability = 10;
        public int obstacleSquareProbability = 10;
        public Text locksText;
        public DebugActionMode actionMode;
        public bool enableSquareDebug;
        public bool enablePlaneTargetDebug;


        public List<DropViewSet> dropViewSets = new List<DropViewSet>();
        public List<BoardSet> boardSets = new List<BoardSet>();

        public List<Image> backgroundImageRefs = new List<Image>();
        public List<Sprite> backgrounds = new List<Sprite>();

        public int x, y;

        GravityPathSearcher p = new GravityPathSearcher();

        /// <summary>
        /// These index into dropViewSets, boardSets and backgrounds. Each must stay within its
        /// list, because the getters and ChangeSelectedBackground index directly.
        /// </summary>
        private int selectedDropSet = 0;
        private int selectedBoardSet = 0;
        private int selectedBackground = 0;

        public void ChangeSelectedDropSet()
        {
            selectedDropSet = dropSetDropdown.value;
            // Hints are reset first, and then every drop view redraws from the newly selected set.
            HintManager.Instance.Reset();
            foreach (var item in _levelManager.currentLevel.squares.Values)
            {
                if (item.HasDrop())
                {
                    // Every square with a drop must have a registered controller, because the
                    // result of GetContainerController is used without a null check.
                    ContainerManager.Instance.GetContainerController(item).dropController.view.RefreshView();
                }
            }
        }

        public void ChangeSelectedBoardSet()
        {
            selectedBoardSet = boardSetDropdown.value;
            HintManager.Instance.Reset();
            BoardManager.Instance.RefreshBoardViews();
        }

        public void ChangeSelectedBackground()
        {
            selectedBackground = backgroundDropdown.value;
            foreach (var image in backgroundImageRefs)
            {
                image.sprite = backgrounds[selectedBackground];
            }
        }

        public List<Sprite> GetSelectedDropViewSprites()
        {
            return dropViewSets[selectedDropSet].sprites;
        }

        public List<Sprite> GetSelectedDropViewGlows()
        {
            return dropViewSets[selectedDropSet].glows;
        }

        public List<Sprite> GetSelectedBoardSprites()
        {
            return boardSets[selectedBoardSet].sprites;
        }

        void Awake()
        {
            Instance = this;
        }

        public void ShowDebugUI()
        {
            // Toggles visibility and refreshes the level label in both directions, including when
            // the panel is hidden.
            DebugUI.SetActive(!DebugUI.activeSelf);
            levelName.Set(_levelManager.currentLevelNo.ToString());
        }

        public void ToggleSquareDebug()
        {
            enableSquareDebug = !enableSquareDebug;
            // Square debug and plane-target debug exclude each other: turning one on clears the
            // other flag, and all square debug views follow the flag just toggled. Example: with
            // square debug on, TogglePlaneTargetDebug sets it false and plane true, and the views
            // stay enabled.
            enablePlaneTargetDebug = false;
            foreach (var item in BoardManager.Instance.boardSquaresController.boardSquaresView.squareObjects.Values)
            {
                item.squareDebugView.enabled = enableSquareDebug;
            }
        }

        public void TogglePlaneTargetDebug()
        {
            enableSquareDebug = false;
            enablePlaneTargetDebug = !enablePlaneTargetDebug;
            foreach (var item in BoardManager.Instance.boardSquaresController.boardSquaresView.squareObjects.Values)
            {
                item.squareDebugView.enabled = enablePlaneTargetDebug;
            }
        }

        public void PrintLocks()
        {
            string txt = BoardManager.Instance.PrintLocks();
            // PrintLocks and PrintAnimations share locksText, so the later call replaces the
            // earlier dump.
            locksText.text = txt;
        }

        public void PrintAnimations()
        {
            string txt = AnimationTracker.Instance.PrintAnimations();
            locksText.text = txt;
        }

        public void StartTutorials()
        {
            Match3TutorialManager.Instance.StartTutorials();
        }

        public void RandomPowerUps()
        {
            var candidatePositions = new List<SquareModel>();

            foreach (SquareModel square in BoardManager.Instance)
            {
                // Candidates are Base squares with a spawned container whose drop is missing or is
                // not already a power-up.
                if (square.type == SquareType.Base && ContainerManager.Instance.HasContainerAt(square.pos))
                {
                    if (!square.HasDrop() || !PowerUpManager.Instance.IsPowerUp(square.container.drop))
                    {
                        candidatePositions.Add(square);
                    }
                }
            }

            candidatePositions.Shuffle();

            // At most three squares are converted, and fewer if the board has fewer candidates.
            int powerUpCount = Mathf.Min(candidatePositions.Count, 3);
            for (int i = 0; i < powerUpCount; i++)
            {
                var target = candidatePositions[i];
                // The old container is removed and despawned at once, before a stable power-up
                // drop is created in a fresh container.
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(target));
                // The integer Range excludes 13 and gives 0 to 12. Bomb takes 4/13, horizontal
                // firework 4/13, vertical firework 2/13, rainbow 2/13 and plane 1/13.
                var random = UnityEngine.Random.Range(0, 13);

                if (random < 4)
                {
                    DropManager.Instance.CreateDrop(target.pos, DropType.Bomb, true);
                }
                else if (random < 8)
                {
                    DropManager.Instance.CreateDrop(target.pos, DropType.FireworkHorizontal, true);
                }
                else if (random < 10)
                {
                    DropManager.Instance.CreateDrop(target.pos, DropType.FireworkVertical, true);
                }
                else if (random < 12)
                {
                    DropManager.Instance.CreateDrop(target.pos, DropType.Rainbow, true);
                }
                else
                {
                    DropManager.Instance.CreateDrop(target.pos, DropType.Plane, true);
                }
            }
        }

        public void OpenLevelSelectionPopup()
        {
            _popupManager.Show<LevelSelectionPopup>();
        }

        public void NextLevel()
        {
            // The next number is clamped to the debug level count, then moved forward past numbers
            // with no data. Example: at level 7 of 10 with no data for 8, the loop tries 9. The
            // search stops at 500 even if that number has no data.
            int nextLevel = Mathf.Min(_levelManager.currentLevelNo + 1, _levelManager.GetDebugLevelCount(LevelType.Master));
            while (_levelManager.GetLevelData(nextLevel, LevelType.Master) == null && nextLevel < 500)
            {
                nextLevel++;
            }

            _levelManager.LoadLevel(nextLevel, LevelType.Master);
            levelName.Set(nextLevel.ToString());
        }

        public void PreviousLevel()
        {
            // The start never goes below 1, but the loop can step down to 0 when no lower level
            // has data.
            int prevLevel = Mathf.Max(_levelManager.currentLevelNo - 1, 1);
            while (_levelManager.GetLevelData(prevLevel, LevelType.Master) == null && prevLevel > 0)
            {
                prevLevel--;
            }

            _levelManager.LoadLevel(prevLevel, LevelType.Master);
            levelName.Set(prevLevel.ToString());
        }

        public void ChangeActionMode()
        {
            _popupManager.Show<ActionSelectionPopup>();
        }

        public void ChangeEmptyProbability()
        {
            emptySquareProbability = emptyProbabilityDropdown.value * 10;
        }

        public void ChangeObstacleProbability()
        {
            obstacleSquareProbability = obstacleProbabilityDropdown.value * 10;
        }

        public void UnlockBoosters()
        {
            // Unlocks booster ids 1 through 5, in the order 4, 3, 5, 1, 2.
            _unlockManager.Unlock(UnlockType.Booster, 4);
            _unlockManager.Unlock(UnlockType.Booster, 3);
            _unlockManager.Unlock(UnlockType.Booster, 5);
            _unlockManager.Unlock(UnlockType.Booster, 1);
            _unlockManager.Unlock(UnlockType.Booster, 2);
        }

        public void LoadTestLevel()
        {
            _levelManager.LoadTestLevel();
        }
    }
}
