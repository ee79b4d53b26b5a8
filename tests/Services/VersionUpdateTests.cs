using System.Collections.Generic;
using Backend;
using com.calnero.utils;
using ManorCafe.VersionPatch;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class VersionUpdateTests : ServicesTest
    {
        /// <summary>ProjectInstaller's version-update lines, with a prefab standing in for the serialized popup.</summary>
        public class VersionInstaller : Zenject.MonoInstaller
        {
            public override void InstallBindings()
            {
                Container.Bind<VersionPatchBase>().To<VersionPatch_1_2_0>().WhenInjectedInto<VersionUpdaterSettings>();
                Container.Bind<GameObject>().FromInstance(EngineLoop.CreatePrefab("VersionUpdatePopup", typeof(VersionUpdatePopup))).WhenInjectedInto<VersionUpdaterSettings>();
                Container.BindInterfacesAndSelfTo<VersionUpdaterSettings>().FromNew().WhenInjectedInto<VersionUpdater>();
                Container.Bind<VersionUpdater>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            }
        }

        [Fact]
        public void TooOldAppShowsTheUpdatePopupWhoseButtonOpensTheStore()
        {
            GameServer.SetSetting("minimumVersion", "1.1");
            new GameObject("MainCanvas").AddComponent<Canvas>();
            var logs = new List<string>();
            Application.logMessageReceived += (message, stack, type) => logs.Add(message);
            Start(installers: new[] { typeof(VersionInstaller) });

            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<VersionUpdatePopup>() != null, 5));
            // Injected as the game's popup prefabs are.
            var popup = Object.FindObjectOfType<VersionUpdatePopup>();
            Container.InjectGameObject(popup.gameObject);
            EngineLoop.Frame();
            EngineLoop.Click(popup.transform.Find("UpdateButton").gameObject);
            Assert.Contains("Application.OpenURL: market://details?id=" + Application.identifier, logs);
        }
    }
}
