using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Editor
{
    public class CutsceneTestSceneTests : ContentTest
    {
        // S10 and C12: the cutscene test scene starts with its installer, and a cutscene kept on the
        // content server is fetched by name from the test canvas and played.
        [Fact]
        public void ServerCutsceneIsFetchedByNameAndPlayed()
        {
            Project.Start();
            Scenes.RegisterAll();
            SceneManager.LoadScene("CutsceneTestScene");
            EngineLoop.Frames(2);
            var cutscenes = Object.FindObjectOfType<CutsceneManager>();

            // A one-second cutscene is on the server.
            var wait = new CutsceneCommandData { commandName = "CutsceneWait" };
            wait.parameters["Duration"] = "1";
            var sent = new CutsceneData(0, "c12-wait");
            sent.data.Add(wait);
            CutsceneData created = null;
            new CutsceneApiRequester().Create(sent, c => created = c, Assert.Fail);
            Assert.True(WaitFor(() => created != null));

            // Its name typed in and the server button pressed: it is fetched and played, the play
            // buttons locked until it ends.
            var canvas = Object.FindObjectOfType<CutsceneTestCanvasController>();
            Program.Run("type CutsceneIdInput c12-wait");
            EngineLoop.Click(canvas.playServerCutsceneButton.gameObject);
            Assert.False(canvas.playLocalCutsceneButton.interactable);
            Assert.True(WaitFor(() => cutscenes.currentCutscene?.CutsceneName == "c12-wait"));
            Assert.True(WaitFor(() => canvas.playLocalCutsceneButton.interactable));
            Assert.Null(cutscenes.currentCutscene);

            // C12 and C8: a copied array of two commands, a some-time-later hide and reveal, played
            // twice by Play Raw: each plays, the buttons come back and nothing of it is left.
            string Command(int id, string hide) => "{\"id\":" + id + ",\"commandName\":\"SomeTimeLaterTransition\",\"parameters\":{\"IsHideMode\":\""
                + hide + "\",\"TransitionDuration\":\"0.2\",\"TextDuration\":\"0.2\"}}";
            Program.Run("copy [" + Command(1, "true") + "," + Command(2, "false") + "]");
            for (var i = 0; i < 2; i++)
            {
                EngineLoop.Click(canvas.playRawButton.gameObject);
                Assert.True(WaitFor(() => GameObject.Find("SomeTimeLater(Clone)") != null));
                Assert.True(WaitFor(() => canvas.playRawButton.interactable));
                Assert.Null(GameObject.Find("SomeTimeLater(Clone)"));
            }
        }
    }
}
