using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FluxCore;
using FluxCore.DataGenerator;
using PuzzleCafe.Installer;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests.Framework
{
    /// <summary>Starts a project context as the host does, with the project's Flux, asset-bundle and popup installers.</summary>
    public abstract class FrameworkTest : EngineTest
    {
        /// <summary>The lines of ProjectInstaller these tests run through, on top of FluxInstaller.</summary>
        public class ManagersInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Install<FluxInstaller>();
                Container.Bind<PopupManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
                Container.Bind<AreaDataManager>().FromMethod(SingletonComponent<AreaDataManager>.Inject).AsSingle().NonLazy();
                Container.Bind<GlobalExceptionHandler>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<DiskFullListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<MultipleSessionListener>().AsSingle().NonLazy();
            }
        }

        /// <summary>The popups the tests may open (prefabs named after their class).</summary>
        private static readonly Type[] Popups = { typeof(DiskFullPopup), typeof(MultipleSessionPopup) };

        /// <summary>The project container of the last start.</summary>
        protected DiContainer Container { get; private set; }

        protected DiContainer StartProject()
        {
            var canvas = new GameObject(PopupManager.DefaultCanvasName, typeof(RectTransform), typeof(Canvas));
            new GameObject("PopupContainer", typeof(RectTransform)).transform.SetParent(canvas.transform, false);

            var gameObject = new GameObject("ProjectContext");
            gameObject.SetActive(false);
            var context = gameObject.AddComponent<ProjectContext>();
            context.Installers = new List<MonoInstaller> { gameObject.AddComponent<ManagersInstaller>(), gameObject.AddComponent<AssetBundleInstaller>() };
            var collection = EngineLoop.CreateAsset<PopupPrefabsCollection>(c => Set(c, "PopupPrefabs",
                Popups.Select(t => (BasePopup)EngineLoop.CreatePrefab(t.Name, t).GetComponent(t)).ToList()));
            context.ScriptableObjectInstallers = new List<ScriptableObjectInstaller>
            {
                EngineLoop.CreateAsset<PopupCollectionInstaller>(i => Set(i, "PopupCollection", collection))
            };
            gameObject.SetActive(true);
            return Container = context.Container;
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

        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
