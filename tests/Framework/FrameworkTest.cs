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
    /// <summary>Starts a project context as the host does, with the project's installers (ProjectInstaller, AssetBundleInstaller, PopupCollectionInstaller).</summary>
    public abstract class FrameworkTest : EngineTest
    {
        /// <summary>What the game's popup prefabs carry so that an instance gets injected (as Zenject's auto-injecter does).</summary>
        public class AutoInject : MonoBehaviour
        {
            private void Awake() => ProjectContext.Instance.Container.InjectGameObject(gameObject);
        }

        /// <summary>The popups the tests may open (prefabs named after their class).</summary>
        private static readonly Type[] Popups = { typeof(DiskFullPopup), typeof(MultipleSessionPopup), typeof(ConfirmationPopup), typeof(LoadDataSelectionPopup) };

        /// <summary>The project container of the last start.</summary>
        protected DiContainer Container { get; private set; }

        /// <summary>The scene's "MainCanvas" with its "PopupContainer", where popups open.</summary>
        protected static void CreatePopupCanvas()
        {
            var canvas = new GameObject(PopupManager.DefaultCanvasName, typeof(RectTransform), typeof(Canvas));
            new GameObject("PopupContainer", typeof(RectTransform)).transform.SetParent(canvas.transform, false);
        }

        protected DiContainer StartProject()
        {
            CreatePopupCanvas();

            var gameObject = new GameObject("ProjectContext");
            gameObject.SetActive(false);
            var context = gameObject.AddComponent<ProjectContext>();
            context.Installers = new List<MonoInstaller> { gameObject.AddComponent<ProjectInstaller>(), gameObject.AddComponent<AssetBundleInstaller>() };
            var collection = EngineLoop.CreateAsset<PopupPrefabsCollection>(c => Set(c, "PopupPrefabs",
                Popups.Select(t => (BasePopup)EngineLoop.CreatePrefab(t.Name, typeof(AutoInject), t).GetComponent(t)).ToList()));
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
