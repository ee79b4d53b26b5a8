using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Match3;
using Match3Editor;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// "Match3EditorScene": the editor's objects and the references between them, its menu buttons,
    /// and the tools the shipped levels use (keys Q: base/empty cell, W: their drops, E: box/wall,
    /// R: spawn/portal in/portal out, T: a 2x1 gnome, Y: a cupcake block whose amount Alt+digit
    /// sets); the rest is left to the engine's placeholders.
    /// </summary>
    public static class EditorScene
    {
        public static void Build()
        {
            var locator = Add<ServiceLocator>("ServiceLocator", null);
            // The board's counts, on the locator's object: their Start comes before the level
            // manager's, which fills the board.
            Set(locator, "DropCountService", locator.gameObject.AddComponent<DropCountService>());
            Set(locator, "ObstacleCountService", locator.gameObject.AddComponent<ObstacleCountService>());
            // The camera frames the canvas one to one: a screen point is the same world point (the
            // cells' edges are found so).
            var camera = Add<Camera>("Main Camera", null);
            camera.tag = "MainCamera";
            camera.orthographic = true;
            camera.orthographicSize = Screen.height / 2f;
            camera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -10);
            var canvas = Add<Canvas>("Canvas", null).transform;
            // The canvas the project's PopupManager looks for while it lives on in this scene
            // (after a test play).
            Scenes.MainCanvas();

            var tools = Add<AllTools>("AllTools", canvas);
            var toolParent = new GameObject("Tools").transform;
            toolParent.SetParent(canvas, false);
            Set(tools, "ToolParent", toolParent);
            var baseTool = Group(toolParent, KeyCode.Q, new ToolData { TargetLayer = Layer.Grid, SquareType = SquareType.Base }, new ToolData { TargetLayer = Layer.Grid });
            Group(toolParent, KeyCode.W, new[] { DropType.Color1, DropType.Color2, DropType.Color3, DropType.Color4, DropType.CookieAnimal1 }.Select(d => new ToolData { TargetLayer = Layer.Drop, DropType = d }).ToArray());
            // A wall square takes its sprite from the left wall tool, a portal's ends from the
            // portal tools.
            Group(toolParent, KeyCode.E, new ToolData { TargetLayer = Layer.Top, ObstacleType = ObstacleType.Box1 }, new ToolData { TargetLayer = Layer.Wall, ObstacleType = ObstacleType.WallLeft });
            Group(toolParent, KeyCode.R, new ToolData { TargetLayer = Layer.MetaEnter, MetaType = EditorMetaType.Spawn }, new ToolData { TargetLayer = Layer.MetaExit, MetaType = EditorMetaType.PortalIn }, new ToolData { TargetLayer = Layer.MetaEnter, MetaType = EditorMetaType.PortalOut });
            Group(toolParent, KeyCode.T, new ToolData { TargetLayer = Layer.Gnome, GnomeType = GnomeType.Gnome2x1H });
            var cupcake = Group(toolParent, KeyCode.Y, new ToolData { TargetLayer = Layer.Drop, BlockType = BlockType.CupcakeBlock, BlockAmount = 8 });
            Set(Add<CupcakeAmountEdit>("CupcakeAmount", canvas), "ToolButton", cupcake.GetComponent<ToolButton>());
            var toolManager = Add<ToolManager>("ToolManager", canvas);
            Set(toolManager, "DefaultToolButton", baseTool);

            // The board's viewport covers the screen: the cells inside it take the mouse. The board
            // in it has its cell 0,0 at the lower left, so a board of up to 10x10 cells is all on
            // screen.
            var viewport = Add<RectTransform>("Viewport", canvas);
            viewport.sizeDelta = new Vector2(Screen.width, Screen.height);
            var board = Add<Board>("Board", viewport);
            board.transform.localPosition = new Vector3(-450, -450, 0);
            Set(board, "Viewport", viewport);
            // The cell prefab is an asset of its own (its items lie deeper than the scene's
            // placeholders reach). Its wall item draws the four sides (left, right, up, down) in
            // images of their own.
            var square = EngineLoop.CreatePrefab("Square", typeof(Image), typeof(Square)).GetComponent<Square>();
            var items = Scenes.Child("Items", square.transform).gameObject.AddComponent<ItemSpawner>();
            square.SetItemSpawner(items);
            Set(items, "Square", square);
            var wall = EngineLoop.CreatePrefab("WallItem", typeof(RectTransform), typeof(WallItem)).GetComponent<WallItem>();
            wall.Images = new[] { "Left", "Right", "Up", "Down" }.Select(side => Scenes.Child(side, wall.transform).gameObject.AddComponent<Image>()).ToList();
            Set(items, "WallItemPrefab", wall);
            Set(board, "SquarePrefab", square);
            // The layer sliders fade the items of their layer.
            Set(Add<LayerSlider>("DropLayerSlider", canvas), "Layer", Layer.Drop);
            Set(Add<RectTransform>("BoardFrame", canvas).gameObject.AddComponent<AutoSize>(), "Target", viewport);
            // The visibility slider picks one of its three modes, all layers at first.
            var visibility = Add<VisibilitySlider>("VisibilitySlider", canvas);
            var modes = Add<Slider>("Slider", visibility.transform);
            modes.maxValue = 2;
            modes.value = 2;
            Set(visibility, "Slider", modes);
            Set(visibility, "InfoText", Add<Text>("InfoText", visibility.transform));
            Set(visibility, "Board", board);
            Set(visibility, "ToolManager", toolManager);
            var background = Add<BoardBackground>("BoardBackground", viewport);
            background.transform.localPosition = board.transform.localPosition;
            Set(background, "Board", board);

            var tutorial = Add<TutorialDataEnteryPanel>("TutorialPanel", canvas);
            tutorial.DataScrollRect = Add<ScrollRect>("DataScrollRect", tutorial.transform);
            tutorial.DataScrollRect.content = (RectTransform)tutorial.DataScrollRect.transform;
            // A step's row: its Panel is the scene's (AddDataItem sets it again; left empty, each
            // row would get a panel of its own).
            var step = EngineLoop.CreatePrefab("TutorialDataItem", typeof(RectTransform), typeof(TutorialDataItem)).GetComponent<TutorialDataItem>();
            step.Panel = tutorial;
            Set(tutorial, "DataItemPrefab", step);
            // The step's fields; its position rows go into the scroll view's content.
            tutorial.InputGroup = Add<TutorialDataInputGroup>("InputGroup", tutorial.transform);
            tutorial.InputGroup.PositionScrollBar = Add<ScrollRect>("PositionScrollBar", tutorial.InputGroup.transform);
            tutorial.InputGroup.PositionScrollBar.content = (RectTransform)tutorial.InputGroup.PositionScrollBar.transform;
            tutorial.gameObject.SetActive(false);

            var targets = Add<TargetArea>("TargetArea", canvas);
            targets.Sprites = System.Enum.GetValues(typeof(TargetType)).Cast<TargetType>().Select(t => new TargetSpriteData { Type = t, image = Scenes.Sprite(t.ToString()) }).ToList();
            var dropdowns = new List<TargetDropdown>();
            for (var i = 0; i < 3; i++)
            {
                dropdowns.Add(Add<TargetDropdown>("Target" + i, targets.transform));
                Set(dropdowns[i], "TargetArea", targets);
            }
            Set(targets, "Dropdowns", dropdowns);

            var dropSets = Add<DropSets>("DropSets", canvas);
            var dropSet = DropSet.DefaultSet();
            Set(dropSets, "DropSet", dropSet);
            foreach (var dropType in dropSet.dropTypes)
            {
                Set(Add<DropSetMenu>("Weight" + dropType, dropSets.transform), "Parent", dropSets);
            }

            var server = Add<ServerLoadPanel>("ServerLoadPanel", canvas);
            server.gameObject.SetActive(false);
            var levelManager = Add<EditorLevelManager>("EditorLevelManager", canvas);
            Set(server, "EditorLevelManager", levelManager);
            Set(levelManager, "ServerLoadPanel", server);
            Set(levelManager, "Board", board);
            Set(levelManager, "Targets", targets);
            Set(levelManager, "DropSets", dropSets);
            // The new level's size, which NewButton makes; the editor's menu buttons.
            var width = Add<InputField>("WidthInput", canvas);
            var height = Add<InputField>("HeightInput", canvas);
            foreach (var (name, action) in new (string, UnityEngine.Events.UnityAction)[]
                { ("NewButton", () => levelManager.New(int.Parse(width.text), int.Parse(height.text))), ("TestPlayButton", levelManager.StartMatch3), ("ServerButton", levelManager.OpenServerPanel), ("SaveNowButton", levelManager.SaveNow), ("TutorialButton", () => tutorial.gameObject.SetActive(true)) })
            {
                Add<Button>(name, canvas).onClick.AddListener(action);
            }

            Set(locator, "AllTools", tools);
            Set(locator, "Board", board);
            Set(locator, "BoardBackground", background);
            Set(locator, "Camera", camera);
            Set(locator, "ToolManager", toolManager);
            Set(locator, "ShortcutManager", Add<ShortcutManager>("ShortcutManager", canvas));
            Set(locator, "LimitArea", Add<LimitArea>("LimitArea", canvas));
            Set(locator, "MultiBoardPanel", Add<MultiBoardPanel>("MultiBoardPanel", canvas));
            Set(locator, "TutorialPanel", tutorial);
            var patterns = new GameObject("SquarePatternArea").transform;
            patterns.SetParent(canvas, false);
            Set(locator, "SquarePatternArea", patterns);
            // The hovered tool's name and counts, in its image, which the pointer's leave hides.
            var toolName = Add<Image>("ToolNameImage", canvas);
            Set(locator, "ToolNameImage", toolName);
            Set(locator, "ToolNameText", Add<Text>("ToolNameText", toolName.transform));
            toolName.gameObject.SetActive(false);
        }

        /// <summary>
        /// A tool group with one button per tool; returns the first button.
        /// </summary>
        static Button Group(Transform parent, KeyCode key, params ToolData[] tools)
        {
            var group = Add<ToolButtonGroup>("Group" + key, parent);
            group.Key = key;
            var buttons = new List<ToolButton>();
            foreach (var toolData in tools)
            {
                var name = toolData.BlockType != BlockType.None ? toolData.BlockType.ToString() : toolData.DropType != DropType.None ? toolData.DropType.ToString() : toolData.ObstacleType != ObstacleType.None ? toolData.ObstacleType.ToString()
                    : toolData.MetaType != EditorMetaType.None ? toolData.MetaType.ToString() : toolData.GnomeType != GnomeType.None ? toolData.GnomeType.ToString() : toolData.SquareType.ToString();
                var tool = Add<ToolButton>(name, group.transform);
                tool.Button = tool.gameObject.AddComponent<Button>();
                Set(tool, "ToolData", toolData);
                buttons.Add(tool);
            }
            // The buttons the Unity editor collects when the group is edited.
            Set(group, "Buttons", buttons);
            return buttons[0].Button;
        }

        static T Add<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Sets a serialized field, as the scene file does (the rest get placeholders once the
        /// scene is built).
        /// </summary>
        static void Set(Component target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
