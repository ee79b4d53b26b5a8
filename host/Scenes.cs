using System;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Host
{
    /// <summary>
    /// The game's scenes, each as the short list of root objects and components the scene file
    /// holds. Serialized fields keep the engine's placeholders, except what the scene sets and the
    /// code cannot run without.
    /// </summary>
    public static class Scenes
    {
        public const string PreLoader = "PreLoader";
        public const string Main = "MainScene";
        public const string Loading = "LoadingScene";
        public const string Match3 = "Match3Scene";
        public const string Editor = "Match3EditorScene";
        public const string CutsceneTest = "CutsceneTestScene";
        public const string CutsceneEditor = "CutsceneEditorSceneFixed";
        /// <summary>
        /// The QA level-test map (its name is not in the code).
        /// </summary>
        public const string LevelTestMap = "LevelTestMapScene";

        /// <summary>
        /// The SoftMask library's sample scenes; their sample chooser's options are these names.
        /// </summary>
        public static readonly string[] Samples = { "Minimap", "Inventory" };

        public static void RegisterAll()
        {
            Content.RegisterResources();
            EngineLoop.RegisterScene(PreLoader, BuildPreLoader);
            EngineLoop.RegisterScene(Main, BuildMain);
            EngineLoop.RegisterScene(Loading, BuildLoading);
            EngineLoop.RegisterScene(Match3, Match3Scene.Build);
            EngineLoop.RegisterScene(Editor, EditorScene.Build);
            EngineLoop.RegisterScene(CutsceneTest, BuildCutsceneTest);
            EngineLoop.RegisterScene(CutsceneEditor, BuildCutsceneEditor);
            EngineLoop.RegisterScene(LevelTestMap, BuildLevelTestMap);
            EngineLoop.RegisterScene("Minimap", SampleScenes.BuildMinimap);
            EngineLoop.RegisterScene("Inventory", SampleScenes.BuildInventory);
            EngineLoop.RegisterScene(SampleScenes.Test, SampleScenes.BuildTest);
        }

        /// <summary>
        /// A QA build's start: the level-test map is its "MainScene", which the PreLoader loads
        /// and a finished level returns to. Gives the scene to load first, the PreLoader.
        /// </summary>
        public static string LevelTestMapAsMain()
        {
            EngineLoop.RegisterScene(Main, BuildLevelTestMap);
            return PreLoader;
        }

        /// <summary>
        /// The scene's SceneContext with its installers; it comes first, so the scene is injected
        /// before the other Awakes.
        /// </summary>
        public static SceneContext Context(params Type[] installers)
        {
            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            foreach (var installer in installers)
            {
                context.Installers.Add((MonoInstaller)context.gameObject.AddComponent(installer));
            }

            return context;
        }

        public static Camera MainCamera()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.orthographic = true;
            return camera;
        }

        /// <summary>
        /// "MainCanvas" with its "PopupContainer", where popups open.
        /// </summary>
        public static Canvas MainCanvas()
        {
            var canvas = new GameObject(PopupManager.DefaultCanvasName, typeof(RectTransform)).AddComponent<Canvas>();
            Child("PopupContainer", canvas.transform);
            return canvas;
        }

        /// <summary>
        /// Binds the component in the scene's container (under the id, if one), as the scene's
        /// ZenjectBinding does.
        /// </summary>
        public static void Bind(Component component, string id = "")
        {
            var binding = component.gameObject.AddComponent<ZenjectBinding>();
            binding.Components = new[] { component };
            binding.Identifier = id;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        public static Transform Child(string name, Transform parent)
        {
            var child = new GameObject(name, typeof(RectTransform)).transform;
            child.SetParent(parent, false);
            return child;
        }

        private static void BuildPreLoader()
        {
            Context();
            MainCanvas();
            var preloader = Add<Preloader>("Preloader");
            preloader.facebookButton = Add<VendorConnectionButton>("FacebookButton", preloader.transform);
            preloader.facebookButton.vendor = VendorType.FacebookGame;
        }

        private static void BuildMain()
        {
            Context(typeof(MainSceneInstaller));
            var camera = MainCamera();
            Bind(camera);
            Add<MainSceneLoader>("MainObject").isometricCameraController = camera.gameObject.AddComponent<IsometricCameraController>();
            DropArt();
            var canvas = MainCanvas();
            Bind(canvas, "MainUI");
            var hud = Add<HudController>("Hud", canvas.transform);
            hud.transform.SetAsFirstSibling();
            Bind(hud);
            Project.Set(hud, "Hud", hud.gameObject.AddComponent<Hud>());
            Project.Set(hud.GetComponent<Hud>(), "HudController", hud);
            Project.Set(hud.GetComponent<Hud>(), "CanvasGroup", hud.gameObject.AddComponent<CanvasGroup>());
            foreach (var type in new[] { DropFloatTerminalType.Star, DropFloatTerminalType.Coin, DropFloatTerminalType.Level, DropFloatTerminalType.Life })
            {
                Add<DropFloatTerminal>(type + "Terminal", hud.transform).Type = type;
            }

            // The debug auto-player (CheatAutoPlay), which presses the HUD's tasks button.
            var tasksButton = Add<Button>("TasksButton", hud.transform);
            Project.Set(hud.GetComponent<Hud>(), "TasksButton", tasksButton);
            var autoPlayer = Add<AutoPlayer>("AutoPlayer", canvas.transform);
            Project.Set(autoPlayer, "TaskButton", tasksButton);
            // Its stop button, saved hidden (the auto-player's OnValidate), shown while it runs.
            var stop = Add<Button>("StopButton", autoPlayer.transform);
            stop.gameObject.SetActive(false);
            Project.Set(autoPlayer, "StopButton", stop);
            Add<SceneResourceHolder>("SceneResourceHolder").Hud = hud;
            // The UI's event system, which the map asks whether a touch is over the UI; the red dot
            // of the HUD's tasks, lit while a quest is new.
            Add<UnityEngine.EventSystems.EventSystem>("EventSystem").gameObject.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
            Add<NewQuestIcon>("NewQuestIcon", hud.transform);
            Project.Set(Add<Badge>("TasksBadge", hud.transform), "BadgeName", "taskpopup.todo");
            // The canvas the cutscenes' dialog window opens in.
            Add<Canvas>("DialogCanvas");
            Add<Canvas>("WorldCanvas");
            // The legacy task menu's button (with the image it fades during dialogs) and the
            // "Canvas" the menu opens under.
            var taskMenuButton = Add<TaskButton>("TaskMenuButton", Add<Canvas>("Canvas").transform);
            taskMenuButton.image = taskMenuButton.gameObject.AddComponent<Image>();
            Add<MainSceneEventListener>("MainSceneEventListener");
            // The HUD's top right area: it slides back in when shown again ("Visible"), its clip's
            // end saying the HUD is ready to the reward giver beside it.
            var topRight = Add<Animator>("TopRightArea", hud.transform);
            Project.Set(hud.GetComponent<Hud>(), "TopRightAreaAnimator", topRight);
            topRight.runtimeAnimatorController = EngineLoop.SetStateMachine(EngineLoop.CreateAnimatorController("Shown",
                new Dictionary<string, string> { { "Visible=True", "Show" }, { "Visible=False", "Hidden" } }, new Dictionary<string, string> { { "Show", "Shown" } },
                Clip("Show", 0.3f, "OnHudReady")), new Dictionary<string, object> { { "Visible", true } });
            Project.Set(topRight.gameObject.AddComponent<AfterCutsceneRewardGiver>(), "HudController", hud);
            Project.Set(Add<MainSceneSounds>("MainSceneSounds"), "Clips", new List<AudioClip> { AudioClip.Create("Music", 44100 * 60, 1, 44100, false), AudioClip.Create("Music2", 44100 * 60, 1, 44100, false) });
        }

        /// <summary>
        /// The drop art the level-enter popup's goal icons read: the DebugManager's art set and the
        /// DropManager's other drops, as in the match-3 scene.
        /// </summary>
        private static void DropArt()
        {
            Match3Scene.ArtSets(Add<Match3.DebugManager>("DebugManager"));
            Add<Match3.DropManager>("DropManager");
        }

        private static void BuildLoading()
        {
            Context();
            var curtain = Add<LoadingAnimation>("LoadingAnimation", Add<Canvas>("LoadingCanvas").transform);
            curtain.Animator = curtain.gameObject.AddComponent<Animator>();
            curtain.Animator.runtimeAnimatorController = EngineLoop.CreateAnimatorController("Enter", new Dictionary<string, string> { { "Exit", "Exit" } }, null,
                Clip("Enter", 0.5f, "OnAnimationIdle"), Clip("Exit", 0.5f, "OnAnimationFinish"));
            // The tutorial art shown while a level loads: one area of drops.
            curtain.LoadingTutorial = Add<LoadingTutorials>("LoadingTutorial", curtain.transform);
            Project.Set(curtain.LoadingTutorial, "TutorialAreas", new List<LoadingTutorialArea> { Add<LoadingTutorialArea>("TutorialArea", curtain.LoadingTutorial.transform) });
            Project.Set(curtain.LoadingTutorial, "DropSprites", new List<Sprite> { Sprite("Drop") });
        }

        private static void BuildLevelTestMap()
        {
            Context(typeof(LevelTestMapSceneInstaller));
            MainCamera();
            DropArt();
            var canvas = MainCanvas();
            Add<LevelTestMapSceneLoader>("LevelTestMapSceneLoader");
            // The play button: its click starts the player's level.
            var play = Add<LevelTestPlayButton>("PlayButton", canvas.transform);
            play.levelNoText = Add<Text>("LevelNo", play.transform);
            play.gameObject.AddComponent<Button>().onClick.AddListener(play.StartLevel);
        }

        private static void BuildCutsceneTest()
        {
            Context(typeof(CutsceneTestSceneInstaller));
            var canvas = ToolCanvas(out _);
            var controller = canvas.gameObject.AddComponent<CutsceneTestCanvasController>();
            // The cutscene's and the quest's ids are typed: each is the text of an input field.
            controller.cutsceneId = InputText("CutsceneIdInput", canvas.transform);
            controller.questId = InputText("QuestIdInput", canvas.transform);
            // The panel that shows the data of the item last tapped.
            Child("ItemHint", canvas.transform).gameObject.AddComponent<CutsceneTestSceneItemHint>();
            Add<CutsceneTestSceneLoader>("CutsceneTestSceneLoader");
            // The idles of the characters the cutscenes create, which the scene's installer does
            // not bind.
            Bind(Add<IdleManager>("IdleManager"));
            // The canvas the cutscenes' dialog window opens in.
            Add<Canvas>("DialogCanvas");
        }

        private static void BuildCutsceneEditor()
        {
            Context(typeof(CutsceneEditorSceneInstaller));
            var holder = Add<SceneResourceHolder>("SceneResourceHolder");
            var canvas = ToolCanvas(out var camera).transform;
            holder.Hud = canvas.GetComponentInChildren<HudController>();
            Bind(holder);
            Add<CutsceneEditorSceneLoader>("CutsceneEditorSceneLoader");
            // The area, locator type and locator dropdowns.
            var locators = Add<CSELocatorSelectionController>("LocatorSelection", canvas);
            locators.areaDropdown = Add<Dropdown>("AreaDropdown", locators.transform);
            locators.locatorTypeDropdown = Add<Dropdown>("LocatorTypeDropdown", locators.transform);
            locators.locatorDropdown = Add<Dropdown>("LocatorDropdown", locators.transform);
            // The map's camera, held still while the pointer is over the editor's UI.
            Project.Set(Add<CutsceneEditorRaycastBlocker>("RaycastBlocker"), "IsometricCamera", camera.GetComponent<IsometricCamera>());
            // The command stepper: its index, the index to jump to (typed) and its buttons.
            var progress = Add<com.calnero.puzzlecafe.TaskProgressCanvasController>("TaskProgressCanvas", canvas);
            progress.CurrentCommandIndex = Add<Text>("CurrentCommandIndex", progress.transform);
            progress.JumpCommandIndex = InputText("JumpCommandInput", progress.transform);
            progress.NextCommand = Add<Button>("NextCommand", progress.transform);
            progress.NextCommand.onClick.AddListener(progress.OnClickNextCommand);
            progress.ResetButton = Add<Button>("ResetButton", progress.transform);
            progress.ResetButton.onClick.AddListener(progress.OnClickReset);
            Add<Button>("JumpButton", progress.transform).onClick.AddListener(progress.OnClickJumpToCommand);
        }

        /// <summary>
        /// The cutscene tool scenes' map camera and "Canvas" (bound by the scene, the canvas as
        /// "MainUI"), the HUD the cutscenes hide and show (its content asleep), the popup canvas,
        /// the prompt overlay and the UI's event system.
        /// </summary>
        private static Canvas ToolCanvas(out Camera camera)
        {
            camera = MainCamera();
            Bind(camera);
            // The map's camera, which the cutscenes' camera commands move and zoom.
            camera.gameObject.AddComponent<IsometricCameraController>();
            var canvas = Add<Canvas>("Canvas");
            Bind(canvas, "MainUI");
            var hud = Add<HudController>("Hud", canvas.transform);
            Bind(hud);
            var content = Child("HudContent", hud.transform);
            content.gameObject.SetActive(false);
            Project.Set(hud, "Hud", content.gameObject.AddComponent<Hud>());
            MainCanvas();
            Add<PromtOverlay>("PromtOverlay");
            Add<UnityEngine.EventSystems.EventSystem>("EventSystem").gameObject.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
            return canvas;
        }

        /// <summary>
        /// An input field and its text, which shows what is typed.
        /// </summary>
        private static Text InputText(string name, Transform parent)
        {
            var field = Add<InputField>(name, parent);
            field.textComponent = Add<Text>("Text", field.transform);
            return field.textComponent;
        }

        /// <summary>
        /// A blank sprite with a name (the art is not in the repo).
        /// </summary>
        public static Sprite Sprite(string name)
        {
            var sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// A clip of the given length that ends with the named animation event (with a string
        /// parameter, if one).
        /// </summary>
        public static AnimationClip Clip(string name, float length, string endEvent, string parameter = null)
        {
            var clip = new AnimationClip { name = name, length = length };
            clip.AddEvent(new AnimationEvent { functionName = endEvent, time = length, stringParameter = parameter });
            return clip;
        }
    }
}
