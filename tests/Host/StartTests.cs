using System.Linq;
using Host;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Host
{
    /// <summary>The start (S2, S3, S5, M1, P1, S6, S7, P2): a new player, typed as the host's user types, from the loading screen to a won level.</summary>
    public class StartTests : EngineTest
    {
        private static string Shown(string name) => Display.Find(name).GetComponent<Text>().text;

        /// <summary>The cell the player sees at the board position.</summary>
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
        public void NewPlayerGoesFromTheLoadingScreenThroughTheMapToAWonLevel()
        {
            Scenes.RegisterAll();
            Project.Start();
            SceneManager.LoadScene(Scenes.PreLoader);
            Program.Run("wait 1");
            var progress = Display.Find("loadingSlider").GetComponent<Slider>();
            Assert.True(EngineLoop.RunUntil(() => Display.Find("Preloader/playButton") != null, 30));
            Program.Run("wait 1s");
            Assert.Equal(1f, progress.value);

            Program.Run("press playButton");
            Program.Run("wait 3s");
            Assert.Equal(Scenes.Main, SceneManager.GetActiveScene().name);
            Assert.Equal(new[] { "5", "0", "1", "0" }, new[] { Shown("Hud/Life"), Shown("Hud/Star"), Shown("Hud/Level"), Shown("Hud/Coin/Text") });

            Program.Run("press Hud/PlayButton");
            Program.Run("wait 1s");
            Program.Run("press LevelEnterPopup/PlayButton");
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Match3 && !StateManager.Instance.IsUserActionsLocked(), 10));
            Assert.Equal(1, LevelManager.Instance.currentLevelNo);

            // Colour 1 up into the top row: three of the six; then down column 4: the other three.
            Swipe(2, 3, 2, 4);
            Assert.Equal(4, LimitManager.Instance.GetRemainingMoves());
            Assert.Equal(3, TargetManager.Instance.currentTargets[0].current);
            Swipe(3, 2, 4, 2);
            Assert.True(EngineLoop.RunUntil(() => Display.Find("LevelSuccessPopup") != null, 10));
            Assert.Equal(6, TargetManager.Instance.currentTargets[0].current);
            Assert.Equal(BoardState.Complete, StateManager.Instance.state);

            // Two taps: the count stops, then the rewards fly and the map comes back one level on.
            Program.Run("press LevelSuccessPopup");
            Program.Run("press LevelSuccessPopup");
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Main && SceneManager.sceneCount == 1, 15));
            Program.Run("wait 2s");
            Assert.Equal(new[] { "2", "1" }, new[] { Shown("Hud/Level"), Shown("Hud/Star") });
        }
    }
}
