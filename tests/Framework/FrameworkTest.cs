using System.Linq;
using FluxCore;
using FluxCore.DataGenerator;
using PuzzleCafe.Installer;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests.Framework
{
    /// <summary>Starts a project context as the host does, with the project's Flux and asset-bundle installers.</summary>
    public abstract class FrameworkTest : EngineTest
    {
        /// <summary>What ProjectInstaller adds on top of FluxInstaller for these tests: the managers they run through.</summary>
        public class ManagersInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Install<FluxInstaller>();
                Container.Bind<AreaDataManager>().FromMethod(SingletonComponent<AreaDataManager>.Inject).AsSingle().NonLazy();
                Container.Bind<GlobalExceptionHandler>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            }
        }

        protected DiContainer StartProject()
        {
            var gameObject = new GameObject("ProjectContext");
            gameObject.SetActive(false);
            var context = gameObject.AddComponent<ProjectContext>();
            context.Installers = new[] { gameObject.AddComponent<ManagersInstaller>(), (MonoInstaller)gameObject.AddComponent<AssetBundleInstaller>() }.ToList();
            gameObject.SetActive(true);
            return context.Container;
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
