/*
 * Registers two code-built scenes whose SceneContext installs the same two SingletonComponent
 * managers, loads one and then the other, and checks which managers survive. The ItemDataManager
 * is destroyed with the first scene and recreated in the second, while the same
 * CustomerGroupManager instance carries over.
 */
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Tests.Framework
{
    public class ScenePersistenceTests : FrameworkTest
    {
        /// <summary>MainSceneInstaller's lines for these two managers.</summary>
        public class SceneManagersInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                // NonLazy builds both managers as soon as the scene container is built, not on
                // first resolve.
                Container.Bind<CustomerGroupManager>().FromMethod(SingletonComponent<CustomerGroupManager>.Inject).AsSingle().NonLazy();
                Container.Bind<ItemDataManager>().FromMethod(SingletonComponent<ItemDataManager>.Inject).AsSingle().NonLazy();
            }
        }

        [Fact]
        public void SceneManagerGoesWithItsSceneUnlessItIsPersistent()
        {
            StartProject();
            foreach (var name in new[] { "MapA", "MapB" })
            {
                // Each scene is a lone SceneContext whose only installer binds the two managers.
                EngineLoop.RegisterScene(name, () =>
                {
                    var gameObject = new GameObject("SceneContext");
                    var context = gameObject.AddComponent<SceneContext>();
                    context.Installers = new List<MonoInstaller> { gameObject.AddComponent<SceneManagersInstaller>() };
                });
            }

            SceneManager.LoadScene("MapA");
            EngineLoop.Frame();
            var items = SingletonComponent<ItemDataManager>.Instance;
            var groups = SingletonComponent<CustomerGroupManager>.Instance;
            Assert.Equal("MapA", items.gameObject.scene.name);

            SceneManager.LoadScene("MapB");
            EngineLoop.Frames(2);
            // Unity's overloaded == reports a destroyed component as null, which Assert.Null would
            // not see, hence Assert.True.
            Assert.True(items == null);
            Assert.Equal("MapB", SingletonComponent<ItemDataManager>.Instance.gameObject.scene.name);
            Assert.Same(groups, SingletonComponent<CustomerGroupManager>.Instance);
        }
    }
}
