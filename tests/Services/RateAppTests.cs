using System.Collections.Generic;
using com.calnero.RateApp;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class RateAppTests : ServicesTest
    {
        /// <summary>ProjectInstaller's rate-app lines.</summary>
        public class RateAppInstaller : Zenject.MonoInstaller
        {
            public override void InstallBindings()
            {
                Container.BindInterfacesAndSelfTo<RateAppHandler>().FromNew().WhenInjectedInto<RateAppManager>();
                Container.Bind<RateAppManager>().FromMethod(FluxCore.SingletonComponent<RateAppManager>.Inject).AsSingle().NonLazy();
            }
        }

        private PopupManager Popups => Get<PopupManager>();

        /// <summary>The open rate popup's data; the popup is then closed before it starts (its portrait needs the characters).</summary>
        private RateAppPopupData Answer()
        {
            var data = (RateAppPopupData)Popups.GetActivePopup<RateAppPopup>().Data;
            Popups.Hide<RateAppPopup>();
            EngineLoop.Frame();
            return data;
        }

        private void Win(int times)
        {
            for (int i = 0; i < times; i++)
            {
                Get<RateAppManager>().TraceTriggerAction(RateAppHandler.TriggerLevelUp, true);
            }
        }

        [Fact]
        public void PlayerIsAskedAfterTenWinsThenAfterTwentyMoreOnceTheCooldownPassedUntilTheyRate()
        {
            Start(installers: new[] { typeof(RateAppInstaller) }, popups: true);
            Assert.True(EngineLoop.RunUntil(Get<RateAppManager>().IsReady, 5));

            Win(9);
            Assert.False(Popups.IsOpen<RateAppPopup>());
            Win(1);
            Assert.Equal(RateAppPopupData.ContentType.Like, Answer().Type);
            Assert.True(Get<RateAppManager>().IsActivatedOnce);

            // Twenty more wins within the three-hour cooldown do not ask; kept across a restart.
            Win(19);
            Start(restart: true, installers: new[] { typeof(RateAppInstaller) }, popups: true);
            Assert.True(EngineLoop.RunUntil(Get<RateAppManager>().IsReady, 5));
            Win(1);
            Assert.False(Popups.IsOpen<RateAppPopup>());
            EngineLoop.FrameTime = 100f;
            EngineLoop.RunSeconds(3 * 60 * 60);
            Win(1);
            var like = Answer();

            // Yes, they like it; yes, they rate it: the store opens and nobody asks again.
            var logs = new List<string>();
            Application.logMessageReceived += (message, stack, type) => logs.Add(message);
            like.YesAction();
            Assert.True(EngineLoop.RunUntil(() => Popups.IsOpen<RateAppPopup>(), 5));
            var rate = Answer();
            Assert.Equal(RateAppPopupData.ContentType.Rate, rate.Type);
            rate.YesAction();
            Assert.Contains("Application.OpenURL: market://details?id=" + Application.identifier, logs);
            Assert.False(Get<RateAppManager>().IsActiveAndEnabled);
            Win(40);
            Assert.False(Popups.IsOpen<RateAppPopup>());
        }
    }
}
