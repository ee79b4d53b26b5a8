using System.Linq;
using System.Reflection;
using com.calnero.localization;
using com.calnero.managers.cheatManager;
using com.calnero.notification;
using com.calnero.sounds;
using FluxCore;
using PuzzleCafe.Installer;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests.Services
{
    /// <summary>Starts a project context with FluxInstaller and the service managers bound as the project's installers bind them.</summary>
    public abstract class ServicesTest : EngineTest
    {
        public class ServicesInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Install<FluxInstaller>();
                // The lines of TorrerenInstaller and ProjectInstaller for these services (both installers
                // need types of branches not landed yet).
                Container.DeclareSignal<LanguageChangedSignal>();
                Container.Bind<LocalizationManager>().FromMethod(SingletonComponent<LocalizationManager>.Inject).AsSingle().NonLazy();
                Container.DeclareSignal<SoundToggleSignal>();
                Container.DeclareSignal<MusicToggleSignal>();
                Container.Bind<SoundManager>().FromMethod(SingletonComponent<SoundManager>.Inject).AsSingle().NonLazy();
                Container.Bind<NotificationManager>().FromMethod(SingletonComponent<NotificationManager>.Inject).AsSingle().NonLazy();
                Container.Bind<PeriodicNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
                Container.Bind<BadgeManager>().FromMethod(SingletonComponent<BadgeManager>.Inject).AsSingle().NonLazy();
                Container.Bind<CheatManager>().FromMethod(SingletonComponent<CheatManager>.Inject).AsSingle().NonLazy();
            }
        }

        /// <summary>ProjectInstaller's PopupManager, with a popup collection of the popup types a test names.</summary>
        public class PopupInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Container.Bind<PopupManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            }
        }

        protected DiContainer Container;

        /// <summary>Starts (or, on the same device data, restarts) the project with more installers and waits for the managers.</summary>
        protected void Start(bool restart = false, System.Type[] installers = null, System.Type[] popups = null)
        {
            if (restart)
            {
                EngineLoop.Reset(DataPath);
            }

            var gameObject = new GameObject("ProjectContext");
            gameObject.SetActive(false);
            var context = gameObject.AddComponent<ProjectContext>();
            context.Installers.Add(gameObject.AddComponent<ServicesInstaller>());
            foreach (var installer in installers ?? new System.Type[0])
            {
                context.Installers.Add((MonoInstaller)gameObject.AddComponent(installer));
            }

            if (popups != null)
            {
                var canvas = new GameObject(PopupManager.DefaultCanvasName, typeof(RectTransform), typeof(Canvas));
                new GameObject("PopupContainer", typeof(RectTransform)).transform.SetParent(canvas.transform, false);
                context.Installers.Add(gameObject.AddComponent<PopupInstaller>());
                var collection = EngineLoop.CreateAsset<PopupPrefabsCollection>(c => Set(c, "PopupPrefabs",
                    popups.Select(t => (BasePopup)EngineLoop.CreatePrefab(t.Name, t).GetComponent(t)).ToList()));
                context.ScriptableObjectInstallers.Add(EngineLoop.CreateAsset<PopupCollectionInstaller>(i => Set(i, "PopupCollection", collection)));
            }

            gameObject.SetActive(true);
            Container = context.Container;
            Assert.True(EngineLoop.RunUntil(() => Get<FluxManager>().IsReady() && Get<LocalizationManager>().IsReady()
                && Get<SoundManager>().IsReady() && Get<NotificationManager>().IsReady() && Get<BadgeManager>().IsReady()
                && Get<CheatManager>().IsReady(), 10));
        }

        protected T Get<T>() => (T)Container.Resolve(typeof(T));

        protected static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
