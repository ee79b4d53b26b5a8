using System;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Tests
{
    /// <summary>
    /// Starts the game as the host does: the project context, the "PreLoader" scene (whose Preloader wires the
    /// managers) and, after its Play button, the main scene.
    /// </summary>
    public abstract class GameTest : EngineTest
    {
        /// <summary>The main scene's container (a child of the project's).</summary>
        protected DiContainer Container { get; private set; }

        protected T Get<T>() => (T)Container.Resolve(typeof(T));

        /// <summary>A returning player the server holds at the level, and marks as staff or not.</summary>
        protected static void ReturningPlayer(int level = 2, bool staff = false)
        {
            FluxCore.FluxManager.ChangeFluxUniqueIdentifier("player");
            var user = Backend.GameServer.CreateUser("player");
            user.Staff = staff;
            Backend.GameServer.SaveUser(user);
            Backend.GameServer.PutSection("player", Backend.GameServer.StartSession("player"), "Common", "{\"Level\":" + level + "}", 1);
        }

        /// <summary>Runs from the loading screen into the main scene, then until ready holds.</summary>
        protected void StartGame(Func<bool> ready = null)
        {
            Scenes.RegisterAll();
            Project.Start();
            SceneManager.LoadScene(Scenes.PreLoader);
            Assert.True(EngineLoop.RunUntil(() => Display.Find("Preloader/playButton") != null, 30));
            Program.Run("press playButton");
            Assert.True(EngineLoop.RunUntil(() => SceneManager.sceneCount == 1, 5));
            Container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
            if (ready != null)
            {
                Assert.True(EngineLoop.RunUntil(ready, 10));
            }
        }
    }
}
