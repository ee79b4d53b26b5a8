/*
 * Loads the level catalog from the "levels" asset bundle, indexes it by level type and number in
 * levelMap, and on request reads one level's JSON from the same bundle. Every load path (catalog
 * level, editor level, generated test or random level, reset) follows the same order: ClearAll
 * tears down the gameplay managers, PrepareLevelModel builds a LevelModel from LevelData, and
 * InitAll hands that model to each manager. currentLevelData and currentLevel are the shared state
 * that the load, reset and init methods read and replace.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Zenject;
using Match3.ConfigUtils;

using com.calnero.managers;

namespace Match3
{
    public class LevelManager : BaseManager<LevelManager>
    {
        [Inject] private GameConfigurationManager _gameConfigurationManager;

        /// <summary>
        /// Prefix for per-level JSON paths inside the bundle; GetLevelData appends
        /// "{type}/Level_{levelNo}_{group}.json".
        /// </summary>
        private const string BaseLevelPath = "Assets/_Sources/Collections/Levels/";

        [NonSerialized] 
        public int levelToLoad = -1;
        [NonSerialized]
        public HashSet<BoosterType> selectedBoostersToLoad = new HashSet<BoosterType>();
        /// <summary>
        /// Source data of the level on the board; ResetCurrentLevel rebuilds the model from it, so
        /// a level must have been loaded before a reset.
        /// </summary>
        [NonSerialized]
        public LevelData currentLevelData;
        /// <summary>
        /// Model handed to every manager in InitAll; ClearAll sets it to null, so it has to be
        /// rebuilt after each ClearAll.
        /// </summary>
        [NonSerialized]
        public LevelModel currentLevel;
        [NonSerialized]
        public int currentLevelNo;
        
        /// <summary>
        /// A non-null value puts the manager in editor mode (IsEditorMode) and is the data
        /// LoadFromEditor plays.
        /// </summary>
        [NonSerialized]
        public LevelData editorLevelData;

        /// <summary>
        /// Index filled in InitializeManager: each catalog entry is appended under its type and
        /// level number, and GetLevelData, IsHardLevel and similar lookups read it.
        /// </summary>
        public LevelMapByType levelMap = new LevelMapByType();

        private LevelInfoCollection levelInfoCollection;
        
        // Level bundle component
        private AssetBundle _levelBundle;

        public LevelManager()
        {
        }

        protected override IEnumerator InitializeManager()
        {
            // Unity then raises mouse events for touches as well, so mouse-based input code also
            // responds on touch devices.
            Input.simulateMouseWithTouches = true;
            
            // The manager reports ready only inside this callback, once the bundle has arrived;
            // the coroutine itself ends at once with yield break.
            GetAssetBundleLocked("levels", "level_manager", (AssetBundle bundle) =>
            {
                _levelBundle = bundle;
                var json = _levelBundle.LoadAsset<TextAsset>("LevelInfoCollection.json");

                if (json != null)
                {
                    levelInfoCollection = JsonUtility.FromJson<LevelInfoCollection>(json.text);
                    // Sorts by level number before indexing, so entries are added to levelMap in
                    // ascending level order.
                    levelInfoCollection.levelInfos.Sort(delegate (LevelInfo d1, LevelInfo d2) { return d1.levelNo.CompareTo(d2.levelNo); });
                    levelMap.Init();
                    foreach (var item in levelInfoCollection.levelInfos)
                    {
                        item.testGroup = TestGroupUtility.FromString(item.group);
                        levelMap.Get(item.type).Prepare(item.levelNo);
                        levelMap.Get(item.type).Get(item.levelNo).Add(item);
                    }

                    // Copies the catalog's version code and update time into the detailed log
                    // extras. If the JSON asset is missing, this block is skipped,
                    // levelInfoCollection stays null and levelMap is not initialized here, but
                    // readiness is still signalled.
                    LogExtraHandler.LogExtraDetailed.LevelVersionCode = levelInfoCollection.versionCode;
                    LogExtraHandler.LogExtraDetailed.LevelUpdateTime = levelInfoCollection.updateTime;
                }
                
                SetManagerReady();
            });
            yield break;
        }

        public List<LevelInfo> GetLevelInfos(LevelType type = LevelType.Master)
        {
            // Returns a new list filtered by type; it depends on the catalog having been read in
            // InitializeManager.
            return levelInfoCollection.levelInfos.FindAll(i => i.type == type);
        }

        public LevelData GetLevelData(int levelNo, LevelType type = LevelType.Master)
        {
            // Level numbers of zero or below, numbers without a catalog entry, and missing assets
            // all return null. Example: type Master, level 5, group "A" resolves to
            // "Assets/_Sources/Collections/Levels/Master/Level_5_A.json".
            if (levelNo > 0)
            {
                var info = levelMap.Get(type, levelNo);
                if (info == null)
                {
                    return null;
                }

                var path = $"{BaseLevelPath}{type}/Level_{levelNo}_{info.group}.json";
                var data = _levelBundle.LoadAsset<TextAsset>(path);
                if (data != null)
                {
                    return JsonUtility.FromJson<LevelData>(data.text);
                }
            }
            return null;
        }

        public bool IsHardLevel(int levelNo, LevelType type = LevelType.Master)
        {
            // False when the level has no catalog entry, so unknown levels never count as hard.
            return levelMap.Get(type, levelNo) != null && levelMap.Get(type, levelNo).difficultyType == LevelDifficultyType.HardLevel;
        }
        
        public bool IsEditorMode()
        {
            return editorLevelData != null;
        }

        /// <summary>
        /// Always returns a list, empty when the level data cannot be loaded.
        /// </summary>
        public List<TargetData> GetTargetsFor(int levelNo, LevelType type = LevelType.Master)
        {
            var targets = new List<TargetData>();

            var data = GetLevelData(levelNo, type);
            if (data != null)
            {
                targets.AddRange(data.targets);
            }

            return targets;
        }

        public void LoadFromEditor()
        {
            ClearAll();

            // Plays editorLevelData without setting currentLevelNo or the level name view.
            currentLevelData = editorLevelData;
            currentLevel = PrepareLevelModel(currentLevelData);

            InitAll();
        }

        public int GetLevelCount(LevelType type = LevelType.Master)
        {
            // The count comes from the "MaxLevel" integer configuration with 100 passed as the
            // default, not from the catalog; GetDebugLevelCount counts catalog entries instead.
            return _gameConfigurationManager.GetIntConfiguration("MaxLevel", 100);
        }
        
        public int GetDebugLevelCount(LevelType type = LevelType.Master)
        {
            return GetLevelInfos(type).Count;
        }

        public long GetLevelCollectionUpdateTime()
        {
            return levelInfoCollection.updateTime;
        }

        public void LoadLevel(int levelNo, LevelType type = LevelType.Master)
        {
            LoadLevel(levelNo, new HashSet<BoosterType>(), type);
        }

        public void LoadLevel(int levelNo, HashSet<BoosterType> selectedBoosters, LevelType type = LevelType.Master)
        {
            // When the level cannot be loaded, this falls back to a generated test level and
            // leaves currentLevelNo and the name view as they were.
            var data = GetLevelData(levelNo, type);

            if (data != null)
            {
                ClearAll();

                currentLevelData = data;
                currentLevel = PrepareLevelModel(currentLevelData);

                TargetManager.Instance.levelNameView.Set(levelNo.ToString());
                currentLevelNo = levelNo;

                // The selected boosters go only to BoosterManager.InitLevel through InitAll.
                InitAll(selectedBoosters);
            }
            else
            {
                LoadTestLevel();
            }
        }

        public void LoadTestLevel()
        {
            ClearAll();

            // Zeroes the debug probabilities for empty and obstacle squares before the test level
            // is generated.
            DebugManager.Instance.emptySquareProbability = 0;
            DebugManager.Instance.obstacleSquareProbability = 0;

            currentLevelData = TestLevelGenerator.GenerateTestLevel();
            currentLevel = PrepareLevelModel(currentLevelData);

            InitAll();
        }

        public void GenerateRandomLevel()
        {
            ClearAll();

            currentLevelData = TestLevelGenerator.GenerateRandomLevel();
            currentLevel = PrepareLevelModel(currentLevelData);

            InitAll();
        }

        public void ResetCurrentLevel(HashSet<BoosterType> selectedBoosters)
        {
            ClearAll();

            // Rebuilds a fresh model from the stored currentLevelData, so the level starts again
            // from its initial layout.
            currentLevel = PrepareLevelModel(currentLevelData);

            InitAll(selectedBoosters);

            // Boosters are started by coroutine only when some were selected and BoosterManager
            // reports an activation move of 0.
            if (selectedBoosters.Count > 0 && BoosterManager.Instance.GetBoosterActivationMove() == 0)
            {
                StartCoroutine(BoosterManager.Instance.WaitAndActivateBoosters());
            }

            if (BoardManager.Instance.IsMultipleBoard())
            {
                BoardManager.Instance.StartMultipleBoardAnimation(() =>
                {
                });
            }
        }

        public LevelModel PrepareLevelModel(LevelData levelData)
        {
            // The pool is prepared from the level data before any model objects are created.
            PoolManager.Instance.InitPool(levelData);

            var level = LevelModelFactory.Create(levelData);
            
            // The board receives the base model before drops and obstacles are added, and the
            // factory steps that follow may replace the model object, so the returned value is the
            // final one.
            BoardManager.Instance.UpdateLevelModel(level);
            
            level = LevelModelFactory.CreateDrops(level, levelData);
            level = LevelModelFactory.CreateObstacles(level, levelData);

            return level;
        }

        public void InitAll()
        {
            InitAll(new HashSet<BoosterType>());
        }

        public void InitAll(HashSet<BoosterType> selectedBoosters)
        {
            // Sets DOTween's capacity for tweeners and sequences to 200 each; this runs after
            // ClearAll's DOTween.Clear on every load path.
            DOTween.SetTweensCapacity(200, 200);

            // User input is unlocked first, then every manager receives the same currentLevel.
            StateManager.Instance.UnlockUserActions();
            BoardManager.Instance.InitBoard(currentLevel);
            DropManager.Instance.InitLevel(currentLevel);
            GnomeManager.Instance.InitLevel(currentLevel);
            ObstacleManager.Instance.InitLevel(currentLevel);
            BlockManager.Instance.InitLevel(currentLevel);
            BoosterManager.Instance.InitLevel(currentLevel, selectedBoosters);
            TargetManager.Instance.InitLevel(currentLevel);
            LimitManager.Instance.InitLevel(currentLevel);
            SpawnManager.Instance.Init(currentLevel);
            WallManager.Instance.InitLevel(currentLevel);
            HintManager.Instance.Init();
            Match3TutorialManager.Instance.Init(currentLevel);
            JamManager.Instance.InitLevel(currentLevel);
            CarpetManager.Instance.InitLevel(currentLevel);
            AutoPlayManager.Instance.Init();
            MetricsManager.Instance.Init();
            GravityManager.Instance.Init();
            PlayerControlManager.Instance.Init();
        }

        public void ClearAll()
        {
            // Clearing the model first is why each load path must call PrepareLevelModel after
            // ClearAll and not before it.
            currentLevel = null;

            // Stops all running tweens before the managers are cleared.
            DOTween.Clear(true);
            BoosterManager.Instance.Clear();
            BoardManager.Instance.Clear();
            ContainerManager.Instance.Clear();
            GnomeManager.Instance.Clear();
            ObstacleManager.Instance.Clear();
            BlockManager.Instance.Clear();
            TargetManager.Instance.Clear();
            AnimationTracker.Instance.Reset();
            HintManager.Instance.Clear();
            PowerUpManager.Instance.Clear();
            StateManager.Instance.Clear();
            SpawnManager.Instance.Clear();
            WallManager.Instance.Clear();
            Match3TutorialManager.Instance.Clear();
            ShuffleManager.Instance.Clear();
            JamManager.Instance.Clear();
            CarpetManager.Instance.Clear();
            AutoPlayManager.Instance.Clear();
            MetricsManager.Instance.Clear();
            GravityManager.Instance.Clear();
            PlayerControlManager.Instance.Clear();
        }
        
        public void HideBoard()
        {
            BoardManager.Instance.Match3Roots.gameObject.SetActive(false);
        }

        #region Subscriber Functions

        public override void AddDelegate(ISubscriber subscriber)
        {

        }

        public override void RemoveDelegate(ISubscriber subscriber)
        {

        }

        #endregion
    }
}
