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

        /// <summary>The editor scene with the board of a new 4x4 level, as the level manager draws it.</summary>
        static ServiceLocator OpenOnANewBoard()
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene("Match3EditorScene");
            EngineLoop.Frames(2);
            var locator = ServiceLocator.Instance;
            locator.BoardBackground.InitBoard(4, 4);
            locator.Board.SetSquares(Enumerable.Range(0, 16).Select(i => new SquareData(i % 4, i / 4, SquareType.Base) { drop = new DropData(DropType.None) }).ToList());
            EngineLoop.Frame();
            return locator;
        }

        // ED1: tools picked by their shortcuts paint and erase cell layers, the board counts what
        // it holds, and the limit, spawn pattern and board area panels edit their parts of the level.
        [Fact]
        public void ToolsPaintEraseAndEditTheLevelParts()
        {
            var locator = OpenOnANewBoard();
            var tools = locator.ToolManager;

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
    

        // ED1: the gnome tool (T) puts a 2x1 gnome where both its cells are free board, marked with its size,
        // and the level takes it; where its other cell is off the board it is refused.
        [Fact]
        public void AGnomeIsPlacedOnlyWhereItFits()
        {
            var locator = OpenOnANewBoard();

            Press(KeyCode.T);
            Paint(0, 2, 0);
            Paint(2, 1, 0);

            Assert.Equal(GnomeType.None, Cell(0, 2).GetGnomeData().gnomeType);
            Assert.Equal(GnomeType.Gnome2x1H, Cell(2, 1).GetGnomeData().gnomeType);
            Assert.Contains(Cell(2, 1).GetComponentsInChildren<UnityEngine.UI.Text>(true), t => t.text == "2x1");
            locator.Board.GetSquaresAndGnomes(4, 4, out _, out var gnomes, out _);
            Assert.Equal((2, 1), gnomes.Select(g => (g.x, g.y)).Single());
        }

        // ED1: with the cupcake tool (Y), Alt and a digit write the amount into its field, the cell
        // painted next keeps that amount; the drop layer's slider fades the items of that layer,
        // the visibility slider shows only the tool's layer.
        [Fact]
        public void ACupcakeTakesTheAmountSetWithAltAndADigit()
        {
            var locator = OpenOnANewBoard();

            Press(KeyCode.Y);
            EngineLoop.PressKey(KeyCode.LeftAlt);
            Press(KeyCode.Alpha7);
            Paint(1, 2, 0);

            Assert.Equal(BlockType.CupcakeBlock, Cell(1, 2).GetBlockData().blockType);
            Assert.Equal(7, Cell(1, 2).GetBlockData().itemAmount);
            GameObject.Find("DropLayerSlider").GetComponentInChildren<Slider>().value = 0.5f;
            Assert.Equal(0.5f, locator.Board.GetLayerImageAlpha(Layer.Drop));
            GameObject.Find("VisibilitySlider").GetComponentInChildren<Slider>().value = 0;
            Assert.Equal(locator.ToolManager.CurrentTool.TargetLayer, Assert.Single(Cell(1, 2).GetComponentsInChildren<Item>()).GetLayer());
        }

        // ED8: the scene-authoring helpers: "Tile!" lays a grid of named locator copies at their offsets;
        // the curve generator makes a fall curve, the time at which each quarter unit has been fallen.
        [Fact]
        public void AuthoringHelpersTileLocatorsAndMakeAFallCurve()
        {
            var tiler = new GameObject("Seats").AddComponent<LocatorTiler>();
            tiler.Prefab = EngineLoop.CreatePrefab("Locator");
            tiler.CountX = 2;
            tiler.CountZ = 3;
            tiler.OffsetX = 1.5f;
            tiler.OffsetZ = 2;
            tiler.NamePrefix = "Seat";
            tiler.Tile();

            Assert.Equal(6, tiler.transform.childCount);
            Assert.Equal(new Vector3(1.5f, 0, 4), tiler.transform.Find("Seat6").position);

            var generator = new GameObject("Curve").AddComponent<CurveGeneratorScript>();
            generator.Generate();

            var keys = generator.output.keys;
            Assert.Equal(Enumerable.Range(0, 11).Select(i => i / 4f), keys.Select(k => k.value));
            Assert.True(keys.Zip(keys.Skip(1), (a, b) => a.time < b.time).All(x => x));
            Assert.InRange(generator.altitudeCurve.Evaluate(keys[4].time), 0.999f, 1.001f);
        }
    }
}
