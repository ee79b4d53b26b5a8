using System.Linq;
using Match3;
using Match3Editor;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.Editor.EditorCells;

namespace Tests.Editor
{
    public class ToolTests : EngineTest
    {
        static void Press(KeyCode key)
        {
            EngineLoop.PressKey(key);
            EngineLoop.Frame();
        }

        static GameObject Child(Component parent, string path) => parent.transform.Find(path).gameObject;

        // ED1: tools picked by their shortcuts paint and erase cell layers, the board counts what
        // it holds, and the limit, spawn pattern and board area panels edit their parts of the level.
        [Fact]
        public void ToolsPaintEraseAndEditTheLevelParts()
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene("Match3EditorScene");
            EngineLoop.Frames(2);
            var locator = ServiceLocator.Instance;
            var tools = locator.ToolManager;
            // The board of a new 4x4 level, as the level manager draws it.
            locator.BoardBackground.InitBoard(4, 4);
            locator.Board.SetSquares(Enumerable.Range(0, 16).Select(i => new SquareData(i % 4, i / 4, SquareType.Base) { drop = new DropData(DropType.None) }).ToList());
            EngineLoop.Frame();

            // W picks the red drop, W again the green one; the left button paints with it.
            Press(KeyCode.W);
            Press(KeyCode.W);
            Assert.Equal(DropType.Color2, tools.CurrentTool.DropType);
            Paint(1, 1, 0);
            Child(locator.LimitArea, "LevelLimitInput").GetComponent<InputField>().text = "5";
            Press(KeyCode.E);
            Paint(2, 2, 0);
            Assert.Equal("0", Child(locator.LimitArea, "LevelLimitInput").GetComponent<InputField>().text);
            Assert.Equal(1, locator.DropCountService.GetCount(DropType.Color2));
            Assert.Equal(1, locator.ObstacleCountService.GetCount(ObstacleType.Box1));
            Assert.Contains(Cell(2, 2).GetSquareData().obstacles, o => o.obstacleType == ObstacleType.Box1);

            // The right button erases with the tool's rubber.
            Press(KeyCode.W);
            Press(KeyCode.W);
            Paint(1, 1, 1);
            Assert.Equal(0, locator.DropCountService.GetCount(DropType.Color2));
            Assert.Equal(DropType.None, Cell(1, 1).GetSquareData().drop.dropType);
            Assert.Equal(5, locator.AllTools.GetLimitData().dropLimits.Single(l => l.dropType == DropType.Color2).levelLimit);

            // A spawn cell clicked in pattern mode opens its pattern, which takes the current tool.
            Press(KeyCode.R);
            Paint(0, 3, 0);
            Press(KeyCode.W);
            tools.SetPointerType(PointerType.SpawnPattern);
            EngineLoop.MouseDown(Cell(0, 3).gameObject);
            EngineLoop.MouseUp();
            var pattern = locator.SquarePatternArea.GetComponentInChildren<SpawnPattern>();
            EngineLoop.Click(Child(pattern, "AddButton"));
            Assert.Equal(DropType.Color1, Cell(0, 3).GetSquareData().spawnPattern.patternItems.Single().dropType);

            EngineLoop.Click(Child(locator.MultiBoardPanel, "AddButton"));
            EngineLoop.Frame();
            Child(locator.MultiBoardPanel, "Content").GetComponentInChildren<BoardAreaItem>().EndX.text = "3";
            Assert.Equal(3, locator.MultiBoardPanel.GetData().Single().endX);
        }
    }
}
