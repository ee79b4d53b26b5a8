using FluxCore.DataGenerator;
using Host;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests.Framework
{
    /// <summary>Starts the host's project context (ProjectInstaller, AssetBundleInstaller, PopupCollectionInstaller) and scenes.</summary>
    public abstract class FrameworkTest : EngineTest
    {
        /// <summary>The project container of the last start.</summary>
        protected DiContainer Container { get; private set; }

        protected FrameworkTest() => Scenes.RegisterAll();

        /// <summary>The scene's "MainCanvas" with its "PopupContainer", where popups open.</summary>
        protected static void CreatePopupCanvas() => Scenes.MainCanvas();

        protected DiContainer StartProject()
        {
            CreatePopupCanvas();
            return Container = Project.Start();
        }

        /// <summary>Quits and starts again on the same device data.</summary>
        protected DiContainer Restart()
        {
            EngineLoop.Reset(DataPath);
            return StartProject();
        }

        /// <summary>Starts the project and runs frames until the saved data is read.</summary>
        protected DataManager StartWithData()
        {
            var dataManager = Get<DataManager>(StartProject());
            Assert.True(EngineLoop.RunUntil(dataManager.IsReady, 10));
            return dataManager;
        }

        protected static T Get<T>(DiContainer container) => (T)container.Resolve(typeof(T));
    }
}
