using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Match3;
using Match3Editor;
using Host;
using Tests.Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.Editor.EditorCells;
using Zenject;

namespace Tests.Editor
{
    public class EditorTests : ContentTest
    {
        public EditorTests()
        {
            // The host's start of the editor: the project, then the editor scene.
            Scenes.RegisterAll();
            Project.Start();
            SceneManager.LoadScene(Scenes.Editor);
            EngineLoop.Frames(2);
            // ED2: a new 5x6 level of base cells; the editor scene reloads with it.
            Object.FindObjectOfType<EditorLevelManager>().New(5, 6);
            EngineLoop.Frames(2);
        }

        static InputField Field(string path) => GameObject.Find("Canvas").transform.Find(path).GetComponent<InputField>();

        // ED1, ED3, ED4: cells, moves, goals and colour weights edited with the editor's tools are
        // test-played in the match-3 scene and reopened on the way back.
        [Fact]
        public void EditedLevelIsTestPlayedAndReopened()
        {
            var locator = ServiceLocator.Instance;
            Assert.Equal(30, locator.Board.GetBaseSquareCount());

            // W picks the red drop, W again the green one; the left button paints with it.
            EngineLoop.PressKey(KeyCode.W);
            EngineLoop.Frame();
            EngineLoop.PressKey(KeyCode.W);
            EngineLoop.Frame();
            Assert.Equal(DropType.Color2, locator.ToolManager.CurrentTool.DropType);
            // The new level lies inside a one-cell border, so its cell (1,2) is the board's (2,3).
            Paint(2, 3, 0);
            // The base cell tool's rubber (right button) removes a cell.
            EngineLoop.Click(GameObject.Find("Base"));
            Paint(5, 6, 1);
            EngineLoop.Frame();
            Assert.Equal(29, locator.Board.GetBaseSquareCount());

            Field("TargetArea/LimitInput").text = "22";
            var goal = GameObject.Find("Target1").transform;
            var dropdown = goal.Find("Dropdown").GetComponent<ExtendedDropdown>();
            dropdown.value = dropdown.options.FindIndex(o => ((TargetSpriteData)o).Type == TargetType.Color2);
            goal.Find("InputField").GetComponent<InputField>().text = "12";
            Field("DropSets/WeightColor3/Input").text = "0";

            Object.FindObjectOfType<EditorLevelManager>().StartMatch3();
            Assert.True(EngineLoop.RunUntil(() => StateManager.Instance != null && !StateManager.Instance.IsUserActionsLocked(), 10));
            Assert.Equal(DropType.Color2, SquarePosition.New(1, 2).squareModel.container.drop.type);
            var played = LevelManager.Instance.editorLevelData;
            Assert.Equal(22, played.moveLimit);
            Assert.Contains(played.targets, t => t.type == TargetType.Color2 && t.goal == 12);
            Assert.Equal(0, played.dropSet.dropProbabilities[played.dropSet.dropTypes.IndexOf(DropType.Color3)]);
            Assert.Equal(DropType.Color2, played.squares.Single(s => s.x == 1 && s.y == 2).drop.dropType);
            Assert.Equal(SquareType.None, played.squares.Single(s => s.x == 4 && s.y == 5).squareType);

            // Quitting goes back to the editor; the first load after a handed-over level skips LoadLast, and
            // the reload after it (New) draws the tested level again inside a one-cell border.
            SceneManager.LoadSceneAsync("Match3EditorScene");
            EngineLoop.Frames(3);
            Object.FindObjectOfType<EditorLevelManager>().New();
            EngineLoop.Frames(3);
            Assert.Equal(22, Object.FindObjectOfType<TargetArea>().GetLimit());
            Assert.Equal(29, ServiceLocator.Instance.Board.GetBaseSquareCount());
            Assert.Equal(DropType.Color2, Cell(2, 3).GetSquareData().drop.dropType);
        }

        // ED1, ED3, ED4: a tutorial step added in the tutorial panel, its fields typed, goes into the
        // test-played level and is back in the panel when the level is reopened; deleting it there
        // leaves the keys away from the tools while the panel is open.
        [Fact]
        public void ATutorialStepIsTestPlayedAndReopened()
        {
            var panel = ServiceLocator.Instance.TutorialPanel;
            EngineLoop.Click(GameObject.Find("TutorialButton"));
            EngineLoop.Frame();
            EngineLoop.Click(panel.AddDataButton.gameObject);
            EngineLoop.Frame();
            var fields = panel.InputGroup;
            fields.Key.text = "puzzle.tutorial.hammer";
            fields.Dropdown.value = fields.Dropdown.options.FindIndex(o => o.text == "Hammer");
            fields.PrimaryX.text = "1";
            fields.PrimaryY.text = "2";
            fields.Angle.text = "180";
            EngineLoop.Click(fields.AddPositionButton.gameObject);
            var row = fields.PositionScrollBar.content.GetComponentInChildren<TutorialPositionDataItem>();
            row.InputX.text = "3";
            row.InputY.text = "4";
            EngineLoop.Click(panel.CloseButton.gameObject);

            Object.FindObjectOfType<EditorLevelManager>().StartMatch3();
            var step = LevelManager.Instance.editorLevelData.tutorials.Single();
            Assert.Equal(("puzzle.tutorial.hammer", TutorialType.Hammer, 1, 2, 180), (step.bubbleTranslationKey, step.tutorialType, step.primaryPosition.x, step.primaryPosition.y, step.arrowAngle));
            Assert.Equal((3, 4), (step.positions.Single().x, step.positions.Single().y));

            SceneManager.LoadSceneAsync("Match3EditorScene");
            EngineLoop.Frames(3);
            Object.FindObjectOfType<EditorLevelManager>().New();
            EngineLoop.Frames(3);
            panel = ServiceLocator.Instance.TutorialPanel;
            EngineLoop.Click(GameObject.Find("TutorialButton"));
            EngineLoop.Frame();
            var item = panel.DataScrollRect.content.GetComponentsInChildren<TutorialDataItem>().Single();
            Assert.Equal("puzzle.tutorial.hammer", item.Name.text);
            EngineLoop.Click(item.SelectButton.gameObject);
            fields = panel.InputGroup;
            Assert.Equal(("puzzle.tutorial.hammer", (int)TutorialType.Hammer, "2", "180"), (fields.Key.text, fields.Dropdown.value, fields.PrimaryY.text, fields.Angle.text));
            Assert.Equal("4", fields.PositionScrollBar.content.GetComponentInChildren<TutorialPositionDataItem>().InputY.text);

            // Deleting the step leaves the keys away from the tools while the panel stays open, and
            // keeps what was typed for another, selected step.
            EngineLoop.Click(panel.AddDataButton.gameObject);
            EngineLoop.Frame();
            fields.Key.text = "puzzle.tutorial.swap";
            EngineLoop.Click(item.DestoryButton.gameObject);
            EngineLoop.Frame();
            Assert.False(ServiceLocator.Instance.ShortcutManager.enabled);
            Assert.Equal("puzzle.tutorial.swap", panel.GetTutorialData().Single().bubbleTranslationKey);
        }

        // ED5: a shipped level (3, with a limit for CookieAnimal1) is saved to the content server
        // through the server panel (LevelApiRequester), listed there, reopened from the list, and
        // saved again over the same level with its limit.
        [Fact]
        public void LevelIsSavedListedAndReopenedFromTheServer()
        {
            var shipped = AssetBundle.LoadFromFile("levels").LoadAsset<TextAsset>("Level_3_ABCD.json").text;
            Object.FindObjectOfType<EditorLevelManager>().New(new Level { data = JsonUtility.FromJson<LevelData>(shipped) }, true);
            EngineLoop.Frames(2);
            var editor = Object.FindObjectOfType<EditorLevelManager>();
            Field("TargetArea/LimitInput").text = "30";
            editor.OpenServerPanel();
            EngineLoop.Frame();
            Field("ServerLoadPanel/LevelNoInput").text = "417";
            Field("ServerLoadPanel/TypeInput").text = "master";
            EngineLoop.Click(GameObject.Find("SaveButton"));
            Assert.True(WaitFor(() => editor.GetLevel().id > 0));
            var id = editor.GetLevel().id;

            EngineLoop.Click(GameObject.Find("SearchButton"));
            var list = GameObject.Find("ListContent").transform;
            Assert.True(WaitFor(() => list.childCount == 1 && list.GetComponentInChildren<Text>().text.StartsWith($"id:{id} no:417 master")));
            EngineLoop.Click(list.GetChild(0).gameObject);
            Assert.True(WaitFor(() => Object.FindObjectOfType<EditorLevelManager>() != editor));
            EngineLoop.Frames(2);
            editor = Object.FindObjectOfType<EditorLevelManager>();
            Assert.Equal(id, editor.GetLevel().id);
            Assert.Equal(30, Object.FindObjectOfType<TargetArea>().GetLimit());

            Field("TargetArea/LimitInput").text = "25";
            var opened = editor.GetLevel();
            editor.SaveNow();
            Assert.True(WaitFor(() => editor.GetLevel() != opened));
            Level stored = null;
            new LevelApiRequester().Read(id, l => stored = l);
            Assert.True(WaitFor(() => stored != null));
            Assert.Equal(25, stored.data.moveLimit);
            Assert.Equal("master", stored.type);
            Assert.Equal(3, stored.data.limitData.dropLimits.Single(l => l.dropType == DropType.CookieAnimal1).levelLimit);
        }
    

        /// <summary>Opens a level (as one from the server opens) with the move limit given, test-plays it and makes one move (the first swap the hint search finds).</summary>
        private static void TestPlayAMove(string moves)
        {
            var level = Match3Test.Board("23423", "34234", "11324", "23143", "34234");
            level.dropSet = DropSet.DefaultSet();
            Object.FindObjectOfType<EditorLevelManager>().New(new Level { data = level }, true);
            EngineLoop.Frames(3);
            Field("TargetArea/LimitInput").text = moves;
            Object.FindObjectOfType<EditorLevelManager>().StartMatch3();
            Assert.True(EngineLoop.RunUntil(() => StateManager.Instance != null && !StateManager.Instance.IsUserActionsLocked(), 10));
            var swap = HintManager.Instance.FindSwapHint();
            PlayerControlManager.Instance.OnSwap(swap.targetPosition, swap.primaryPosition - swap.targetPosition);
            Assert.True(EngineLoop.RunUntil(() => LimitManager.Instance.AnyMoveUsed() && AnimationTracker.Instance.GetRegisteredAnimaitonCount() == 0, 10));
        }

        // ED3: a test-played level lost (out of moves, given up) or quit goes back to the editor.
        [Theory]
        [InlineData("lose")]
        [InlineData("quit")]
        public void ATestPlayedLevelLostOrQuitReturnsToTheEditor(string end)
        {
            TestPlayAMove(end == "lose" ? "1" : "10");

            if (end == "lose")
            {
                Assert.True(EngineLoop.RunUntil(() => Display.Find("LevelOutOfMovesPopup") != null, 10));
                EngineLoop.Frame();
                Program.Run("press LevelOutOfMovesPopup/CloseButton");
            }
            else
            {
                EngineLoop.PressKey(KeyCode.Escape);
                EngineLoop.Frame();
                Object.FindObjectOfType<LevelQuitPopup>().QuitButtonClick();
            }

            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Editor && Object.FindObjectOfType<EditorLevelManager>() != null, 10));
            Assert.Null(LevelManager.Instance.currentLevel);
        }

        // ED7: the context menu prints the level last test-played.
        [Fact]
        public void TheLastTestedLevelIsPrinted()
        {
            var logs = new List<string>();
            Application.logMessageReceived += (message, stack, type) => logs.Add(message);
            Field("TargetArea/LimitInput").text = "23";
            Object.FindObjectOfType<EditorLevelManager>().StartMatch3();
            EngineLoop.Frames(2);

            new GameObject("Editor").AddComponent<EditorLevelManager>().PrintLastStartedData();

            Assert.Contains(logs, l => l.Contains("\"moveLimit\": 23"));
        }
    }
}
