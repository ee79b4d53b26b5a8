using System.Linq;
using Host;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

namespace Tests.Host
{
    public class StartTests : EngineTest
    {
        private readonly ITestOutputHelper _output;

        public StartTests(ITestOutputHelper output) => _output = output;

        /// <summary>The path of the cell shown at the board position (what the player sees there).</summary>
        private static string Cell(int col, int row)
        {
            var position = (Vector3)BoardManager.Instance.SquarePositionToRealGlobalPosition(SquarePosition.New(col, row));
            return Display.PathOf(Object.FindObjectsOfType<SquareView>().Single(s => s.transform.position == position).gameObject);
        }

        private static void Swipe(int col, int row, int toCol, int toRow)
        {
            Program.Run("down " + Cell(col, row));
            Program.Run("drag " + Cell(toCol, toRow));
            Program.Run("up");
            Program.Run("wait 3s");
        }

        [Fact]
        public void NewPlayerGoesFromTheLoadingScreenThroughTheMapToAFinishedLevel()
        {
            Scenes.RegisterAll();
            Project.Start();
            SceneManager.LoadScene(Scenes.PreLoader);
            Assert.True(EngineLoop.RunUntil(() => Display.Find("Preloader/playButton") != null, 30));
            Program.Run("press playButton");
            EngineLoop.RunSeconds(3);
            _output.WriteLine(Display.Print("Hud"));
            Program.Run("press Hud/PlayButton");
            EngineLoop.RunSeconds(2);
            Program.Run("press LevelEnterPopup/PlayButton");
            Program.Run("wait 6s");
            _output.WriteLine("moves " + LimitManager.Instance.GetRemainingMoves());
            Swipe(2, 3, 2, 4);
            _output.WriteLine("moves " + LimitManager.Instance.GetRemainingMoves() + " target " + TargetManager.Instance.currentTargets[0].current);
            Swipe(3, 2, 4, 2);
            _output.WriteLine("moves " + LimitManager.Instance.GetRemainingMoves() + " target " + TargetManager.Instance.currentTargets[0].current);
            Program.Run("wait 5s");
            Program.Run("press LevelSuccessPopup");
            Program.Run("wait 1s");
            Program.Run("press LevelSuccessPopup");
            Program.Run("wait 8s");
            _output.WriteLine(Display.Print());
        }
    }
}
