using System;
using System.IO;
using System.Linq;
using Backend;
using FluxCore;
using FluxCore.Social;
using PuzzleCafe.Installer;
using SignIn;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests.Social
{
    /// <summary>
    /// Players on their own devices (data paths) sharing one game server; each signs in to the social
    /// vendor as the local user of its name. The project's managers are bound as ProjectInstaller and
    /// TorrerenInstaller bind them.
    /// </summary>
    public abstract class SocialTest : EngineTest, IDisposable
    {
        public class SocialInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Install<FluxInstaller>();
                Container.Bind<GameConfigurationManager>().FromMethod(SingletonComponent<GameConfigurationManager>.Inject).AsSingle().NonLazy();
                Container.Bind<SocialApiManager>().FromMethod(SingletonComponent<SocialApiManager>.Inject).AsSingle().NonLazy();
                Container.Bind<MessageManager>().FromMethod(SingletonComponent<MessageManager>.Inject).AsSingle().NonLazy();
                Container.Bind<FriendManager>().FromMethod(SingletonComponent<FriendManager>.Inject).AsSingle().NonLazy();
                Container.Bind<SocialInteractionManager>().FromMethod(SingletonComponent<SocialInteractionManager>.Inject).AsSingle().NonLazy();
            }
        }

        protected DiContainer Container;

        protected SocialTest()
        {
            Environment.SetEnvironmentVariable(GameServer.FolderVariable, Path.Combine(DataPath, "server"));
        }

        public new void Dispose()
        {
            base.Dispose();
            Environment.SetEnvironmentVariable(GameServer.FolderVariable, null);
            Environment.SetEnvironmentVariable(SignInService.UserVariable, null);
        }

        /// <summary>Starts the game on player's device (player's id saved there) until the social managers are ready; signIn: the account the vendor signs in.</summary>
        protected void StartAs(string player, string signIn = null)
        {
            EngineLoop.Reset(Path.Combine(DataPath, player));
            PlayerPrefs.SetString("FluxAppUserID", player);
            Environment.SetEnvironmentVariable(SignInService.UserVariable, signIn);
            var gameObject = new GameObject("ProjectContext");
            gameObject.SetActive(false);
            var context = gameObject.AddComponent<ProjectContext>();
            context.Installers = new[] { gameObject.AddComponent<SocialInstaller>(), (MonoInstaller)gameObject.AddComponent<AssetBundleInstaller>() }.ToList();
            gameObject.SetActive(true);
            Container = context.Container;
            // As the Preloader does once the saved data is read.
            Assert.True(EngineLoop.RunUntil(Get<FluxCore.DataGenerator.DataManager>().IsReady, 10));
            Get<MessageManager>().StartMessageSync();
            Assert.True(EngineLoop.RunUntil(Get<SocialInteractionManager>().IsReady, 10));
        }

        protected T Get<T>() => (T)Container.Resolve(typeof(T));

        /// <summary>A copy of a prefab made of T with its content, injected as the game's prefabs are; started on the next frame.</summary>
        protected T Show<T>() where T : Component
        {
            var instance = UnityEngine.Object.Instantiate(EngineLoop.CreatePrefab(typeof(T).Name, typeof(T)));
            Container.InjectGameObject(instance);
            EngineLoop.Frame();
            return instance.GetComponent<T>();
        }
    }
}
