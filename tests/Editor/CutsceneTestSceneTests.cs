using System.Collections.Generic;
using System.Reflection;
using PuzzleCafe.Installer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Tests.Editor
{
    public class CutsceneTestSceneTests : ContentTest
    {
        // S10 and C12: the cutscene test scene starts with its installer, and a cutscene kept on the
        // content server is fetched by name from the test canvas and played.
        [Fact]
        public void ServerCutsceneIsFetchedByNameAndPlayed()
        {
            var project = new GameObject("ProjectContext");
            project.SetActive(false);
            var context = project.AddComponent<ProjectContext>();
            context.Installers = new List<MonoInstaller> { project.AddComponent<ProjectInstaller>(), project.AddComponent<AssetBundleInstaller>() };
            var popups = EngineLoop.CreateAsset<PopupPrefabsCollection>();
            context.ScriptableObjectInstallers = new List<ScriptableObjectInstaller>
            {
                EngineLoop.CreateAsset<PopupCollectionInstaller>(i => i.GetType().GetField("PopupCollection", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(i, popups))
            };
            project.SetActive(true);

            EngineLoop.RegisterScene("CutsceneTestScene", () =>
            {
                var scene = new GameObject("SceneContext");
                var sceneContext = scene.AddComponent<SceneContext>();
                sceneContext.Installers = new List<MonoInstaller> { scene.AddComponent<CutsceneTestSceneInstaller>() };
                // The scene's camera and UI canvas are bound by the scene (ZenjectBinding), the overlay found in it.
                var camera = new GameObject("Main Camera").AddComponent<Camera>();
                camera.tag = "MainCamera";
                camera.gameObject.AddComponent<ZenjectBinding>().Components = new Component[] { camera };
                var canvas = new GameObject("Canvas", typeof(Canvas));
                var binding = canvas.AddComponent<ZenjectBinding>();
                binding.Components = new Component[] { canvas.GetComponent<Canvas>() };
                binding.Identifier = "MainUI";
                // The HUD, with its content asleep: the cutscene only hides and shows its areas.
                var hud = new GameObject("Hud").AddComponent<HudController>();
                hud.gameObject.AddComponent<ZenjectBinding>().Components = new Component[] { hud };
                var hudContent = new GameObject("HudContent");
                hudContent.SetActive(false);
                typeof(HudController).GetField("Hud", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(hud, Object.Instantiate(EngineLoop.CreatePrefab("Hud", typeof(Hud)), hudContent.transform).GetComponent<Hud>());
                new GameObject("PopupContainer", typeof(RectTransform)).transform.SetParent(new GameObject(PopupManager.DefaultCanvasName, typeof(Canvas)).transform, false);
                new GameObject("PromtOverlay").AddComponent<PromtOverlay>();
                canvas.AddComponent<CutsceneTestCanvasController>();
            });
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
            canvas.cutsceneId.text = "c12-wait";
            EngineLoop.Click(canvas.playServerCutsceneButton.gameObject);
            Assert.False(canvas.playLocalCutsceneButton.interactable);
            Assert.True(WaitFor(() => cutscenes.currentCutscene?.CutsceneName == "c12-wait"));
            Assert.True(WaitFor(() => canvas.playLocalCutsceneButton.interactable));
            Assert.Null(cutscenes.currentCutscene);
        }
    }
}
