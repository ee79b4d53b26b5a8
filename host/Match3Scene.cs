using System;
using System.Collections.Generic;
using System.Linq;
using Match3;
using UnityEngine;
using Zenject;

namespace Host
{
    /// <summary>
    /// The "Match3Scene" as the host builds it: the SceneContext with Match3SceneInstaller, the
    /// Match3SceneLoader, the main camera (the board's camera), the MainCanvas with its
    /// PopupContainer, the settings panel and the HUD's two hammer buttons, the level's background
    /// (a tap on it puts a picked hammer back), one object per board manager the code reaches
    /// through Instance (with the testers' panel and its bots' buttons, hidden), plus the prefab
    /// content the board cannot do without (the container, drop, obstacle, block and wall prefabs
    /// with their animation clips, the almond, the generator, the biscuits and gnomes, the hammers'
    /// blows, the shuffle's banners, the jam's and carpet's spread, the carpet's edge, the smoothie
    /// glasses and coins that fly to the goals, the pool bins PoolManager sizes by name, a match
    /// sound). Every other serialized field keeps the engine's placeholder.
    /// </summary>
    public static class Match3Scene
    {
        public static readonly Type[] Managers =
        {
            typeof(AnimationTracker), typeof(PoolManager), typeof(BoardManager), typeof(ContainerManager),
            typeof(DropManager), typeof(GravityManager), typeof(MatchManager), typeof(SpawnManager),
            typeof(WallManager), typeof(PowerUpManager), typeof(ObstacleManager), typeof(GnomeManager),
            typeof(BlockManager), typeof(CarpetManager), typeof(JamManager), typeof(TargetManager),
            typeof(LimitManager), typeof(StateManager), typeof(PlayerControlManager), typeof(HintManager),
            typeof(ShuffleManager), typeof(BoosterManager), typeof(DebugManager), typeof(MetricsManager),
            typeof(Match3TutorialManager), typeof(Match3SoundManager), typeof(AutoPlayManager),
        };

        public static void Build()
        {
            Scenes.Context(typeof(Match3SceneInstaller));
            Scenes.Add<Match3SceneLoader>("Match3SceneLoader");
            var camera = Scenes.MainCamera();
            var canvas = Scenes.MainCanvas().transform;
            // The panels of the level's HUD that the level's popups hide; the left one holds the
            // two hammers.
            var left = Scenes.Child("LeftPanel", canvas);
            SettingsPanel(canvas);
            BuildBoard().boardCamera = camera;
            var boosters = UnityEngine.Object.FindObjectOfType<BoosterManager>();
            boosters.hammerUIitem = BoosterButton<HammerUIComponent>("HammerButton", left);
            boosters.rainbowHammerUIitem = BoosterButton<RainbowHammerUIComponent>("RainbowHammerButton", left);
            // The level's background behind the board: a sprite whose collider takes the taps that
            // miss the board.
            var background = Scenes.Add<Match3BackgroundComponent>("Background");
            background.gameObject.AddComponent<SpriteRenderer>();
            background.gameObject.AddComponent<BoxCollider>();
        }

        /// <summary>
        /// The level's settings: a button opens the panel (another closes it) with the music and
        /// sound switches and the way out of the level.
        /// </summary>
        private static void SettingsPanel(Transform canvas)
        {
            var settings = Scenes.Add<SettingsPanel>("SettingsPanel", canvas);
            settings.SettingsButtonPassive = Button("SettingsButtonPassive", settings.transform, settings.OpenSettingsPanel);
            settings.SettingsButtonActive = Button("SettingsButtonActive", settings.transform, settings.CloseSettingsPanel);
            settings.SettingsButtonActive.gameObject.SetActive(false);
            var panel = Scenes.Child("ActivePanel", settings.transform);
            settings.ActivePanel = panel.gameObject;
            settings.EnableMusicButton = Button("EnableMusicButton", panel, settings.EnableMusic);
            settings.DisableMusicButton = Button("DisableMusicButton", panel, settings.DisableMusic);
            settings.EnableSoundButton = Button("EnableSoundButton", panel, settings.EnableSound);
            settings.DisableSoundButton = Button("DisableSoundButton", panel, settings.DisableSound);
            settings.ExitButton = Button("ExitButton", panel, settings.Exit);
            settings.ActivePanel.SetActive(false);
        }

        /// <summary>
        /// A button of the scene whose click calls the action.
        /// </summary>
        private static UnityEngine.UI.Button Button(string name, Transform parent, UnityEngine.Events.UnityAction action)
        {
            var button = Scenes.Add<UnityEngine.UI.Button>(name, parent);
            button.onClick.AddListener(action);
            return button;
        }

        /// <summary>
        /// A booster button of the HUD: its item, the component that gives it its type, the button
        /// that clicks it, and its amount: the count, a plus (none left: buy) or a check (picked),
        /// of which the amount animator's state shows one.
        /// </summary>
        private static Match3BoosterItem BoosterButton<T>(string name, Transform parent) where T : MonoBehaviour
        {
            var item = Scenes.Add<Match3BoosterItem>(name, parent);
            item.button = item.gameObject.AddComponent<UnityEngine.UI.Button>();
            item.button.onClick.AddListener(item.OnButtonClick);
            Project.Set(item.gameObject.AddComponent<T>(), "boosterItem", item);
            item.amountAnimator = Scenes.Add<Animator>("Amount", item.transform);
            item.boosterCountText = Scenes.Add<UnityEngine.UI.Text>("Count", item.amountAnimator.transform);
            Scenes.Child("Plus", item.amountAnimator.transform);
            Scenes.Child("Check", item.amountAnimator.transform);
            AnimationClip Show(string state, string part)
            {
                var clip = new AnimationClip { name = state };
                foreach (var child in new[] { "Count", "Plus", "Check" })
                {
                    clip.SetCurve(child, typeof(GameObject), "m_IsActive", new AnimationCurve(new Keyframe(0, child == part ? 1 : 0)));
                }
                return clip;
            }
            item.amountAnimator.runtimeAnimatorController = EngineLoop.CreateAnimatorController(Show("ShowAmount", "Count"), Show("ShowPlus", "Plus"), Show("ShowCheck", "Check"), Show("HideAll", null));
            return item;
        }

        /// <summary>
        /// The board managers and their content; returns the board.
        /// </summary>
        public static BoardManager BuildBoard()
        {
            var components = new Dictionary<Type, Component>();
            foreach (var type in Managers)
            {
                components[type] = new GameObject(type.Name).AddComponent(type);
            }

            var container = Prefab("Container", new[] { typeof(ContainerController), typeof(ContainerView), typeof(ContainerAnimationComponent) },
                Clip("SwapPrimary", 0.2f), Clip("SwapSecondary", 0.2f), Clip("SwapUnavailable", 0.3f), Clip("FireworkShake", 0.3f));
            var containerController = container.GetComponent<ContainerController>();
            Project.Own(containerController, "containerAnimationComponent", "animator");
            // The fall curve: 81 keys, four per row fallen, a row every 0.08 s.
            var keys = new Keyframe[81];
            for (int i = 0; i < keys.Length; i++)
            {
                keys[i] = new Keyframe(i * 0.02f, i * 0.25f, 12.5f, 12.5f);
            }
            containerController.fallCurve = new AnimationCurve(keys);

            var colorDrop = Drop("ColorDrop", typeof(ColorDropController), typeof(ColorDropView));

            // A cookie plays its landing sound from its FallAudio child.
            var cookie = Shown(Drop("Cookie", typeof(TeacupDropController), typeof(TeacupDropView)), "Teacup");
            Sound("FallAudio").transform.SetParent(cookie.transform);
            ((GravityManager)components[typeof(GravityManager)]).teaCupExitAudio = Sound("TeaCupExitAudio");

            var dropManager = (DropManager)components[typeof(DropManager)];
            dropManager.dropColorPrefab = colorDrop;
            dropManager.cookieAnimalPrefab = cookie;
            // An almond, held by honey until the honey breaks; then it flies to its goal from
            // OnStartTween.
            dropManager.almondPrefab = Drop("Almond", typeof(AlmondDropController), typeof(AlmondDropView), typeof(AlmondAnimationComponent));
            dropManager.dropBombPrefab = PowerUp("Bomb");
            dropManager.dropFireworkPrefab = PowerUp("Firework");
            dropManager.dropRainbowPrefab = PowerUp("Rainbow");
            dropManager.dropPlanePrefab = PowerUp("Plane");
            ((ContainerManager)components[typeof(ContainerManager)]).containerPrefab = container;

            // A generator over a spawn point: a thumbnail of the power-up it makes, which falls in
            // (and comes back) as the generator makes one.
            var generator = Prefab("Generator", new[] { typeof(GeneratorController), typeof(GeneratorView) }, Clip("Generator_Action", 0.3f));
            Project.Own(generator.GetComponent<GeneratorController>(), "generatorView", "animator");
            var generatorView = generator.GetComponent<GeneratorView>();
            var slot = new GameObject("Thumbnail").transform;
            slot.SetParent(generator.transform, false);
            generatorView.oneItemLayoutPlaceholders = new List<Transform> { slot };
            generatorView.bomb = Prefab("BombThumbnail", new[] { typeof(GeneratorThumbnailComponent) },
                Clip("GeneratorDropFall_A1", 0.3f, "OnStartFall", 0.1f), Clip("GeneratorDropBorn_A1", 0.2f));
            generatorView.actionAudio = Sound("ActionAudio");
            generatorView.actionAudio.transform.SetParent(generator.transform);
            ((SpawnManager)components[typeof(SpawnManager)]).generatorPrefab = generator;

            // One prefab per obstacle family: a hit plays the clip of the obstacle's type.
            var obstacles = (ObstacleManager)components[typeof(ObstacleManager)];
            obstacles.boxObstaclePrefab = obstacles.boxPowerUpObstaclePrefab = Obstacle("BoxObstacle", typeof(BoxObstacleView), "Box", 5);
            obstacles.blackBoxObstaclePrefab = Obstacle("BlackBoxObstacle", typeof(BoxObstacleView), "BlackBox", 5);
            obstacles.chainObstaclePrefab = Obstacle("ChainObstacle", typeof(ChainObstacleView), "Chain", 2, typeof(ChainObstacleController));
            obstacles.barrelObstaclePrefab = Obstacle("BarrelObstacle", typeof(BarrelObstacleView), "Barrel", 3);
            obstacles.stoneObstaclePrefab = Obstacle("StoneObstacle", typeof(StoneObstacleView), "Stone", 3, typeof(StoneObstacleController));
            obstacles.candleObstaclePrefab = Obstacle("CandleObstacle", typeof(CandleObstacleView), "Candle", 2, typeof(CandleObstacleController));
            obstacles.coconutObstaclePrefab = Obstacle("CoconutObstacle", typeof(CoconutObstacleView), "Coconut", 3);
            obstacles.icecubeObstaclePrefab = Obstacle("IceCubeObstacle", typeof(IceCubeObstacleView), "IceCube", 2);
            obstacles.breadsterDoubleObstaclePrefab = Obstacle("BreadsterDoubleObstacle", typeof(BreadsterObstacleView), "BreadsterDouble", 2);
            obstacles.breadsterSingleObstaclePrefab = Obstacle("BreadsterSingleObstacle", typeof(BreadsterObstacleView), "BreadsterSingle", 0);
            obstacles.honeyObstaclePrefab = Obstacle("HoneyObstacle", typeof(HoneyObstacleView), "Honey", 6);
            obstacles.iceCreamObstaclePrefab = Obstacle("IceCreamObstacle", typeof(IceCreamObstacleView), "IceCream", 1);
            obstacles.jamObstaclePrefab = Obstacle("JamObstacle", typeof(JamObstacleView), "Jam", 1);
            obstacles.garlandObstaclePrefab = Obstacle("GarlandObstacle", typeof(GarlandObstacleView), "Garland", 4);

            // The biscuits (ice under the drops) and the gnome figures they hide.
            var gnomes = (GnomeManager)components[typeof(GnomeManager)];
            gnomes.icePrefab = Obstacle("IceObstacle", typeof(IceObstacleView), "Biscuit", 3);
            gnomes.gnomePrefab = Gnome();

            // The blocks: a cupcake block shows one cupcake per hit it takes (up to four), a
            // smoothie block one glass per colour (five).
            var blocks = (BlockManager)components[typeof(BlockManager)];
            blocks.cupcakeBlockPrefab = Block("CupcakeBlock", typeof(CupcakeBlockController), typeof(CupcakeBlockView), typeof(CupcakeAnimationComponent), "cupcakes", "cupcakeTweenObjects", null, 4);
            blocks.smoothieBlockPrefab = Block("SmoothieBlock", typeof(SmoothieBlockController), typeof(SmoothieBlockView), typeof(SmoothieAnimationComponent), "smoothies", "smoothieTweenObjects", typeof(SmoothieItem), 5);

            var wall = Prefab("Wall", new[] { typeof(WallController), typeof(WallView), typeof(WallAnimationComponent) },
                Clip("DestroyVertical", 0.3f, "OnConnectorUpdate", 0.1f), Clip("DestroyHorizontal", 0.3f, "OnConnectorUpdate", 0.1f));
            Project.Own(wall.GetComponent<WallController>(), "wallView", "animationComponent", "animator");
            var walls = (WallManager)components[typeof(WallManager)];
            walls.wallPrefab = wall;
            var connector = Prefab("WallConnector", new[] { typeof(WallConnectorView), typeof(SpriteRenderer) });
            Project.Own(connector.GetComponent<WallConnectorView>(), "spriteRenderer");
            walls.wallConnectorsController = Child<WallConnectorsController>(walls, "WallConnectors");
            walls.wallConnectorsController.view = walls.wallConnectorsController.gameObject.AddComponent<WallConnectorsView>();
            walls.wallConnectorsController.view.connectorPrefab = connector;

            var board = (BoardManager)components[typeof(BoardManager)];
            var border = Prefab("Border", new[] { typeof(BorderSquareView), typeof(SpriteRenderer) });
            Project.Own(border.GetComponent<BorderSquareView>(), "SpriteRef");
            board.boardBordersController = Child<BoardBordersController>(board, "BoardBorders");
            board.boardBordersController.boardBordersView = board.boardBordersController.gameObject.AddComponent<BoardBordersView>();
            board.boardBordersController.boardBordersView.borderPrefab = border;

            // A cell takes the player's presses and swipes (SwapDetector) over its collider.
            var square = Prefab("Square", new[] { typeof(SquareView), typeof(SpriteRenderer), typeof(SquareDebugActionComponent), typeof(BoxCollider), typeof(SwapDetector) });
            Project.Own(square.GetComponent<SquareView>(), "spriteRenderer");
            board.boardSquaresController = Child<BoardSquaresController>(board, "BoardSquares");
            board.boardSquaresController.boardSquaresView = board.boardSquaresController.gameObject.AddComponent<BoardSquaresView>();
            board.boardSquaresController.boardSquaresView.squarePrefab = square;

            // The goal panel and the pieces that fly to it.
            var targets = (TargetManager)components[typeof(TargetManager)];
            var targetView = Prefab("TargetView", new[] { typeof(TargetView), typeof(TargetItemViewUI), typeof(UnityEngine.UI.Image) });
            Project.Own(targetView.GetComponent<TargetView>(), "targetItemViewUI");
            Project.Own(targetView.GetComponent<TargetItemViewUI>(), "dropSpriteRenderer");
            targets.targetsView = Child<TargetsView>(targets, "Targets");
            targets.targetsView.targetViewPrefab = targetView;
            var state = (StateManager)components[typeof(StateManager)];
            state.goalsStartPanel = Child<LevelGoalsStartPanel>(state, "GoalsStartPanel");
            state.goalsStartPanel.layout = state.goalsStartPanel.gameObject.AddComponent<UnityEngine.UI.HorizontalLayoutGroup>();
            var goal = Prefab("LevelGoalItem", new[] { typeof(LevelGoalItem), typeof(TargetItemViewUI), typeof(UnityEngine.UI.Image) });
            Project.Own(goal.GetComponent<LevelGoalItem>(), "targetItemView");
            Project.Own(goal.GetComponent<TargetItemViewUI>(), "dropSpriteRenderer");
            state.goalsStartPanel.goalPrefab = goal.GetComponent<LevelGoalItem>();
            targets.dropTweenUIPrefab = Prefab("DropTween", new[] { typeof(TargetItemViewUI), typeof(UnityEngine.UI.Image) });
            Project.Own(targets.dropTweenUIPrefab.GetComponent<TargetItemViewUI>(), "dropSpriteRenderer");
            targets.smoothieTweenUIPrefab = Prefab("SmoothieTween", new[] { typeof(SmoothieTweenItem), typeof(CupcakeTweenUIAnimationComponent), typeof(UnityEngine.UI.Image) });
            Project.Own(targets.smoothieTweenUIPrefab.GetComponent<SmoothieTweenItem>(), "image");

            // The hammers' blows: down on the cell, up, gone.
            var boosterManager = (BoosterManager)components[typeof(BoosterManager)];
            boosterManager.hammerAnimation = Hammer("HammerAnimation");
            boosterManager.rainbowHammerAnimation = Hammer("RainbowHammerAnimation");

            // The shuffle's stand-in drops (old and new drops change places), and its "no moves"
            // and "shuffle" banners, hidden until a shuffle shows them.
            var shuffle = (ShuffleManager)components[typeof(ShuffleManager)];
            shuffle.colorDropPrefab = colorDrop;
            shuffle.noMovesSprite = Child<SpriteRenderer>(shuffle, "NoMovesBanner");
            shuffle.shuffleSprite = Child<SpriteRenderer>(shuffle, "ShuffleBanner");
            shuffle.noMovesSprite.gameObject.SetActive(false);
            shuffle.shuffleSprite.gameObject.SetActive(false);

            // Jam spreading to a neighbour after a move.
            var jamAction = Prefab("JamAction", new[] { typeof(JamActionController), typeof(JamActionAnimationComponent) }, Clip("JamSpread", 0.4f));
            ((JamManager)components[typeof(JamManager)]).jamActionExpPrefab = jamAction;

            // Carpet: border pieces draw its edge round the carpeted squares; a spread's animation
            // redraws them at OnUpdateBorders.
            var carpets = (CarpetManager)components[typeof(CarpetManager)];
            carpets.itemMode = false;
            carpets.carpetAnimationPrefab = EngineLoop.CreatePrefab("CarpetAnimation", typeof(CarpetAnimationComponent), typeof(Animator));
            carpets.carpetAnimationPrefab.GetComponent<Animator>().runtimeAnimatorController = EngineLoop.CreateAnimatorController("Spread", null, null, Clip("Spread", 0.4f, "OnUpdateBorders", 0.2f));
            var carpetBorder = Prefab("CarpetBorder", new[] { typeof(CarpetBorderView), typeof(SpriteRenderer) });
            Project.Own(carpetBorder.GetComponent<CarpetBorderView>(), "SpriteRef");
            carpets.carpetBordersController = Child<CarpetBordersController>(carpets, "CarpetBorders");
            carpets.carpetBordersController.carpetBordersView = carpets.carpetBordersController.gameObject.AddComponent<CarpetBordersView>();
            carpets.carpetBordersController.carpetBordersView.borderPrefab = carpetBorder;

            // The coin a power-up fired after the win flies to the goal panel's coin counter.
            targets.coinTweenUIPrefab = EngineLoop.CreatePrefab("CoinTween", typeof(CoinTweenUIAnimationComponent), typeof(Animator));
            targets.coinTweenUIPrefab.GetComponent<Animator>().runtimeAnimatorController = EngineLoop.CreateAnimatorController("Fly", null, null, Clip("Fly", 0.1f, "OnStartMove", 0.05f));

            // The power-up effects: each prefab's component calls the consumers' stages from its
            // clip's keyframes, spaced as the stages were (0.15 s; a rocket steps a square every
            // 0.05 s, its squares settle 0.3 s later).
            var effects = ((PowerUpManager)components[typeof(PowerUpManager)]).powerUpAnimationHelper;
            effects.bombEffectPrefab = Effect("BombEffect", new[] { typeof(BombAnimationComponent) },
                Clip("Bomb", 0.75f, "OnStartSelfSquareShine", 0f, "OnStartWave", 0.15f, "OnFirstDestroyPhase", 0.15f,
                    "OnSecondDestroyPhase", 0.3f, "OnThirdPhase", 0.45f, "OnStartFall", 0.6f));
            effects.bombBombEffectPrefab = Effect("BombBombEffect", new[] { typeof(BombBombAnimationComponent), typeof(BombBombAnimationShakeAwayComponent) },
                Clip("BombBomb", 1.05f, "OnStartWaveClose", 0f, "OnStartSelfSquareShine", 0.15f, "OnStartWaveAway", 0.3f, "OnFirstDestroyPhase", 0.3f,
                    "OnSecondDestroyPhase", 0.45f, "OnThirdDestroyPhase", 0.6f, "OnFourthShakePhase", 0.75f, "OnStartFall", 0.9f));
            effects.bombFireworkEffectPrefab = Effect("BombFireworkEffect", new[] { typeof(BombFireworkAnimationComponent) },
                Clip("BombFirework", 0.6f, "OnHorizontalFireworkPrimary", 0f, "OnHorizontalFireworkSecondary", 0.15f,
                    "OnVerticalFireworkPrimary", 0.3f, "OnVerticalFireworkSecondary", 0.45f));
            effects.fireworkEffectPrefab = Effect("FireworkEffect", new[] { typeof(FireworkAnimationComponent) },
                Clip("Firework", 1f, Indexed("OnDestroyPhase", 0f, 0), Indexed("OnDestroyPhase", 0.05f, 1), Indexed("OnDestroyPhase", 0.1f, 2),
                    "OnStartAutoDestroy", 0.15f, Indexed("OnGravityCheckPhase", 0.3f, 0), Indexed("OnGravityCheckPhase", 0.35f, 1),
                    Indexed("OnGravityCheckPhase", 0.4f, 2), "OnStartAutoGravityCheck", 0.45f));
            effects.fireworkFireworkEffectPrefab = Effect("FireworkFireworkEffect", new[] { typeof(FireworkFireworkAnimationComponent) },
                Clip("FireworkFirework", 0.3f, "OnStartFireworks", 0.15f));
            effects.planeEffectPrefab = Effect("PlaneEffect", new[] { typeof(PlaneAnimationComponent) },
                Clip("TakeOff", 0.6f, "OnStartSelfSquareShine", 0f, "OnStartWave", 0.15f, "OnStartDestroy", 0.15f, "OnStartFall", 0.3f, "OnTakeOff", 0.45f),
                Clip("Fly", 0.2f, "OnStartSelfSquareShine", 0f, "OnStartWave", 0f, "OnStartDestroy", 0f, "OnStartFall", 0f, "OnTakeOff", 0f),
                Clip("PlanePlane", 0.6f, "OnStartSelfSquareShine", 0f, "OnStartWave", 0.15f, "OnStartDestroy", 0.15f, "OnStartFall", 0.3f, "OnTakeOff", 0.45f));
            effects.rainbowEffectPrefab = Effect("RainbowEffect", new[] { typeof(RainbowRainbowAnimationComponent) },
                Clip("Rainbow", 0.65f, "OnDestroyPhase", 0.5f), Clip("RainbowRainbow", 0.65f, "OnDestroyPhase", 0.5f));
            effects.rainbowTrailPrefab = EngineLoop.CreatePrefab("RainbowTrail", typeof(RainbowTrailAnimationComponent));
            // The bursts where a firework goes off and a plane lands put themselves away once their
            // particles are done.
            effects.explosionEffectPrefab = EngineLoop.CreatePrefab("ExplosionEffect", typeof(ParticleSystemDespawner), typeof(ParticleSystem));
            var despawner = effects.explosionEffectPrefab.GetComponent<ParticleSystemDespawner>();
            despawner.minDuration = despawner.maxDuration = 0.3f;

            var highlight = EngineLoop.CreatePrefab("SquareHighlightAnimation", typeof(Animator));
            ((HintManager)components[typeof(HintManager)]).squareHintAnimationPrefab = highlight;

            var pool = (PoolManager)components[typeof(PoolManager)];
            pool.poolTuples[colorDrop] = 1;
            pool.poolTuples[container] = 1;
            pool.poolTuples[highlight] = 1;
            foreach (var particle in new[] { "IceParticle", "BoxParticle", "ChainParticle", "CoconutParticle", "HoneyParticle", "IceCreamParticle", "JellyParticle" })
            {
                pool.poolTuples[EngineLoop.CreatePrefab(particle)] = 0;
            }

            var debug = (DebugManager)components[typeof(DebugManager)];
            ArtSets(debug);
            DebugPanel(debug, (AutoPlayManager)components[typeof(AutoPlayManager)]);

            var sounds = (Match3SoundManager)components[typeof(Match3SoundManager)];
            sounds.audioSourcePrefab = Prefab("AudioSource", new[] { typeof(AudioSource), typeof(Match3SoundDestroyer) });
            Project.Own(sounds.audioSourcePrefab.GetComponent<Match3SoundDestroyer>(), "audioSource");
            sounds.matchSounds = new List<AudioClip> { AudioClip.Create("Match", 1, 1, 44100, false) };
            return board;
        }

        /// <summary>
        /// Two art sets for the board and the drops (blank sprites named after their colour, the
        /// second's with "B"), which the DebugManager hands out (the goal icons read it too).
        /// </summary>
        public static void ArtSets(DebugManager debug)
        {
            foreach (var set in new[] { "", "B" })
            {
                debug.boardSets.Add(new BoardSet { sprites = new List<Sprite>(new Sprite[7]) });
                debug.dropViewSets.Add(new DropViewSet
                {
                    sprites = Enumerable.Range(1, 5).Select(i => Scenes.Sprite("Color" + i + set)).ToList(),
                    glows = Enumerable.Range(1, 5).Select(i => Scenes.Sprite("Color" + i + "Glow" + set)).ToList(),
                });
            }
        }

        /// <summary>
        /// The testers' panel, hidden until shown: the level's number, a button per tool of the
        /// DebugManager (NextLevelButton for NextLevel …) and of the panel (NewBoardButton,
        /// ResetButton, ResetWith…Button), the art set and probability dropdowns, the locks text,
        /// the bots' start buttons and stop button, and the two ways out of a test scene.
        /// </summary>
        private static void DebugPanel(DebugManager debug, AutoPlayManager bots)
        {
            var panel = Child<DebugUIComponent>(debug, "DebugUI");
            debug.DebugUI = panel.gameObject;
            debug.levelName = Child<LevelNameView>(panel, "LevelName");
            debug.levelName.levelNameText = Child<UnityEngine.UI.Text>(debug.levelName, "Text");
            foreach (var tool in new UnityEngine.Events.UnityAction[] { debug.NextLevel, debug.PreviousLevel, debug.OpenLevelSelectionPopup, debug.ChangeActionMode,
                debug.ToggleSquareDebug, debug.TogglePlaneTargetDebug, debug.PrintLocks, debug.PrintAnimations, debug.StartTutorials, debug.RandomPowerUps,
                debug.UnlockBoosters, debug.LoadTestLevel })
            {
                Button(tool.Method.Name + "Button", panel.transform, tool);
            }

            foreach (var tool in new UnityEngine.Events.UnityAction[] { panel.NewBoardButton, panel.ResetButton, panel.ResetWithBombFireworkButton,
                panel.ResetWithDoublePlaneButton, panel.ResetWithRainbowButton })
            {
                Button(tool.Method.Name, panel.transform, tool);
            }

            debug.dropSetDropdown = Dropdown("DropSetDropdown", panel, debug.dropViewSets.Select((s, i) => "Set " + (i + 1)), debug.ChangeSelectedDropSet);
            debug.boardSetDropdown = Dropdown("BoardSetDropdown", panel, debug.boardSets.Select((s, i) => "Set " + (i + 1)), debug.ChangeSelectedBoardSet);
            var percents = Enumerable.Range(0, 11).Select(i => i * 10 + "%").ToList();
            debug.emptyProbabilityDropdown = Dropdown("EmptyProbabilityDropdown", panel, percents, debug.ChangeEmptyProbability, debug.emptySquareProbability / 10);
            debug.obstacleProbabilityDropdown = Dropdown("ObstacleProbabilityDropdown", panel, percents, debug.ChangeObstacleProbability, debug.obstacleSquareProbability / 10);
            debug.locksText = Child<UnityEngine.UI.Text>(panel, "LocksText");

            bots.startButtons = Scenes.Child("BotButtons", panel.transform).gameObject;
            Button("AggressiveBotButton", bots.startButtons.transform, bots.StartAggressive);
            Button("WhaleBotButton", bots.startButtons.transform, bots.StartWhale);
            Button("ProfessionalBotButton", bots.startButtons.transform, bots.StartProfessional);
            bots.terminateButton = Button("StopBotButton", panel.transform, bots.Terminate).gameObject;
            bots.terminateButton.SetActive(false);

            var back = Child<ReturnButton>(panel, "ReturnButton");
            back.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(back.ReturnToMainScene);
            Child<UnityEngine.UI.Button>(back, "ReturnToEditorButton").onClick.AddListener(back.ReturnToEditor);
            debug.DebugUI.SetActive(false);
        }

        /// <summary>
        /// A dropdown of the panel with its options (the value given chosen) that calls the action
        /// when another is picked.
        /// </summary>
        private static UnityEngine.UI.Dropdown Dropdown(string name, Component panel, IEnumerable<string> options, UnityEngine.Events.UnityAction action, int value = 0)
        {
            var dropdown = Child<UnityEngine.UI.Dropdown>(panel, name);
            dropdown.captionText = Child<UnityEngine.UI.Text>(dropdown, "Label");
            dropdown.AddOptions(options.ToList());
            dropdown.value = value;
            dropdown.onValueChanged.AddListener(_ => action());
            return dropdown;
        }

        /// <summary>
        /// A sound of the board: a Match3SoundComponent playing its own audio source.
        /// </summary>
        private static Match3SoundComponent Sound(string name)
        {
            var sound = new GameObject(name).AddComponent<Match3SoundComponent>();
            var source = sound.gameObject.AddComponent<AudioSource>();
            source.clip = AudioClip.Create(name, 1, 1, 44100, false);
            sound.audioSources = new List<AudioSource> { source };
            return sound;
        }

        private static GameObject Hammer(string name)
        {
            var hammer = EngineLoop.CreatePrefab(name, typeof(HammerAnimationComponent), typeof(Animator));
            hammer.GetComponent<Animator>().runtimeAnimatorController = EngineLoop.CreateAnimatorController("Hit", null, null,
                Clip("Hit", 0.6f, "OnTriggerTouch", 0.2f, "OnTriggerRelease", 0.4f));
            return hammer;
        }

        /// <summary>
        /// An obstacle prefab: controller, view, animation component and animator, with a clip for
        /// each stage (family name and 1..stages; 0: the name alone) that changes the sprite, lets
        /// the pieces above fall and ends.
        /// </summary>
        private static GameObject Obstacle(string name, Type viewType, string family, int stages, Type controllerType = null)
        {
            var clips = (stages == 0 ? new[] { family } : Enumerable.Range(1, stages).Select(i => family + i))
                .Select(type => Clip(type, 0.4f, "OnChangeSprite", 0.1f, "OnStartFall", 0.2f)).ToArray();
            var obstacle = Prefab(name, new[] { controllerType ?? typeof(ObstacleController), viewType, typeof(ObstacleAnimationComponent) }, clips);
            Project.Own(obstacle.GetComponent<ObstacleController>(), "obstacleView", "animationComponent", "animator");
            return obstacle;
        }

        /// <summary>
        /// A gnome prefab: one sprite per gnome shape, each playing the figure's way to the goal
        /// (Horizontal or Vertical), whose flight starts at OnStartTween.
        /// </summary>
        private static GameObject Gnome()
        {
            var gnome = EngineLoop.CreatePrefab("Gnome", typeof(GnomeController), typeof(GnomeView));
            var view = gnome.GetComponent<GnomeView>();
            gnome.GetComponent<GnomeController>().gnomeView = view;
            foreach (var shape in new[] { "gnome2x1H", "gnome2x1V", "gnome3x1H", "gnome3x1V", "gnome5x2H", "gnome5x2V" })
            {
                var sprite = Prefab(shape, new[] { typeof(SpriteRenderer), typeof(GnomeAnimationComponent) },
                    Clip("Horizontal", 0.3f, "OnStartTween", 0.1f), Clip("Vertical", 0.3f, "OnStartTween", 0.1f));
                sprite.transform.SetParent(gnome.transform, false);
                Project.Set(view, shape, sprite.GetComponent<SpriteRenderer>());
            }

            return gnome;
        }

        /// <summary>
        /// A block prefab: controller, view, animation component and animator (its decrease and
        /// destroy clips), with its items (each an itemType, if one) and their flying copies in the
        /// controller's two lists.
        /// </summary>
        private static GameObject Block(string name, Type controllerType, Type viewType, Type animationType, string items, string tweens, Type itemType, int count)
        {
            var block = Prefab(name, new[] { controllerType, viewType, animationType }, Clip("Decrease", 0.3f), Clip("Destroy", 0.4f, "OnStartFall", 0.2f));
            var controller = block.GetComponent(controllerType);
            Project.Own(controller, "blockView", "animator", "animationComponent");
            foreach (var list in new[] { items, tweens })
            {
                var children = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType ?? typeof(GameObject)));
                for (int i = 0; i < count; i++)
                {
                    var child = EngineLoop.CreatePrefab(list + i, itemType == null ? new Type[0] : new[] { itemType });
                    child.transform.SetParent(block.transform, false);
                    children.Add(itemType == null ? (object)child : child.GetComponent(itemType));
                }
                Project.Set(controller, list, children);
            }
            return block;
        }

        /// <summary>
        /// A drop prefab: controller, view, animation component (and any more components) and
        /// animator on one object.
        /// </summary>
        private static GameObject Drop(string name, Type controllerType, Type viewType, params Type[] more)
        {
            var drop = Prefab(name, new[] { controllerType, viewType, typeof(DropAnimationComponent) }.Concat(more).ToArray(),
                Clip("Destroy", 0.3f, "OnStartFall", 0.15f),
                Clip("Primary", 0.35f, "OnStartMove", 0.05f), Clip("SecondaryLinear", 0.35f, "OnStartMove", 0.05f), Clip("SecondaryCross", 0.35f, "OnStartMove", 0.05f),
                Clip("PowerUp", 0.35f, "OnStartMove", 0.05f, "OnStartFall", 0.25f), Clip("PowerUpFast", 0.2f, "OnStartFall", 0.1f),
                Clip("Born", 0.2f), Clip("Born_Generator", 0.2f), Clip("FireworkDestroy", 0.2f, "OnStartFall", 0.1f), Clip("RainbowStop", 0.3f, "OnStartFall", 0.1f),
                Clip("BombFirstStageDestroy", 0.25f, "OnStartFall", 0.1f), Clip("BombSecondStageDestroy", 0.25f, "OnStartFall", 0.1f),
                Clip("BombThirdStageDestroy", 0.25f, "OnStartFall", 0.1f), Clip("BombThirdStageShake", 0.2f),
                Clip("FadeOutDefault", 0.3f), Clip("FadeOutSteady", 0.3f), Clip("FadeInSteady", 0.3f), Clip("FadeOutLinear", 0.3f), Clip("FadeInLinear", 0.3f, "OnStartFall", 0.15f),
                Clip("FadeOutCross", 0.3f), Clip("FadeInCross", 0.3f, "OnStartFall", 0.15f), Clip("AlmondDestroy", 0.4f, "OnStartTween", 0.2f));
            Project.Own(drop.GetComponent(controllerType), "view", "animationComponent", "animator");
            return drop;
        }

        /// <summary>
        /// A power-up prefab of one kind (a vertical firework is the horizontal one turned by its
        /// view).
        /// </summary>
        private static GameObject PowerUp(string kind) =>
            Shown(Drop(kind + "Drop", typeof(PowerUpDropController), typeof(PowerUpDropView)), kind);

        /// <summary>
        /// Gives a power-up or teacup prefab its look: the view's rotation root holds a sprite
        /// named after the kind.
        /// </summary>
        private static GameObject Shown(GameObject drop, string kind)
        {
            var root = Child<SpriteRenderer>(drop.transform, "rotationRoot");
            root.sprite = Scenes.Sprite(kind);
            Project.Set(drop.GetComponent<DropView>(), "rotationRoot", root.transform);
            return drop;
        }

        private static T Child<T>(Component parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child.AddComponent<T>();
        }

        private static GameObject Prefab(string name, Type[] components, params AnimationClip[] clips)
        {
            if (clips.Length == 0)
            {
                return EngineLoop.CreatePrefab(name, components);
            }

            var prefab = EngineLoop.CreatePrefab(name, new List<Type>(components) { typeof(Animator) }.ToArray());
            prefab.GetComponent<Animator>().runtimeAnimatorController = EngineLoop.CreateAnimatorController(clips);
            return prefab;
        }

        /// <summary>
        /// A prefab whose animator starts with the first clip.
        /// </summary>
        private static GameObject Effect(string name, Type[] components, params AnimationClip[] clips)
        {
            var prefab = EngineLoop.CreatePrefab(name, new List<Type>(components) { typeof(Animator) }.ToArray());
            prefab.GetComponent<Animator>().runtimeAnimatorController = EngineLoop.CreateAnimatorController(clips[0].name, null, null, clips);
            return prefab;
        }

        /// <summary>
        /// A clip of the given length whose events are function, time pairs (or events made by
        /// Indexed); every clip ends with OnAnimationComplete.
        /// </summary>
        private static AnimationClip Clip(string name, float length, params object[] events)
        {
            var clip = new AnimationClip { name = name, length = length };
            for (int i = 0; i < events.Length; i++)
            {
                clip.AddEvent(events[i] as AnimationEvent ?? new AnimationEvent { functionName = (string)events[i], time = (float)events[++i] });
            }

            clip.AddEvent(new AnimationEvent { functionName = "OnAnimationComplete", time = length });
            return clip;
        }

        /// <summary>
        /// An event calling function(index) at time.
        /// </summary>
        private static AnimationEvent Indexed(string function, float time, int index) =>
            new AnimationEvent { functionName = function, time = time, intParameter = index };
    }
}
