using System.Linq;
using System.Reflection;
using com.calnero.localization;
using com.calnero.managers.cheatManager;
using com.calnero.notification;
using com.calnero.sounds;
using FluxCore;
using Host;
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
                Container.Bind<BadgeManager>().FromMethod(SingletonComponent<BadgeManager>.Inject).AsSingle().NonLazy();
                Container.Bind<CheatManager>().FromMethod(SingletonComponent<CheatManager>.Inject).AsSingle().NonLazy();
            }
        }

        protected DiContainer Container;

        /// <summary>Starts (or, on the same device data, restarts) the project and waits for the managers.</summary>
        protected void Start(bool restart = false)
        {
            if (restart)
            {
                EngineLoop.Reset(DataPath);
            }

            Container = Project.Start(typeof(ServicesInstaller));
            Assert.True(EngineLoop.RunUntil(() => Get<FluxManager>().IsReady() && Get<LocalizationManager>().IsReady()
                && Get<SoundManager>().IsReady() && Get<NotificationManager>().IsReady() && Get<BadgeManager>().IsReady()
                && Get<CheatManager>().IsReady(), 10));
        }

        protected T Get<T>() => (T)Container.Resolve(typeof(T));

        protected static void Set(object target, string field, object value) => Project.Set(target, field, value);
    }
}
