using System.Linq;
using com.calnero.RateApp;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Economy
{
    /// <summary>E17, E18, E19: the prompts the main scene shows by itself, after a won level or on Escape.</summary>
    public class PromptJobTests : EconomyTest
    {
        /// <summary>A won level, then back to the map through the loading screen, as after a match.</summary>
        private void WinALevel()
        {
            var map = Object.FindObjectOfType<MainSceneLoader>();
            Get<Match3ResultTracker>().OnMatch3End(true, 3, 10);
            Get<LoadingManager>().LoadMainScene();
            Assert.True(EngineLoop.RunUntil(() => map == null && SceneManager.sceneCount == 1 && SceneManager.GetActiveScene().name == Scenes.Main, 10));
            EngineLoop.Frames(5);
            // The boosters unlocked by then are claimed first (the other popups wait behind their claim popup).
            while (Popups.IsOpen<BoosterClaimPopup>())
            {
                Opened<BoosterClaimPopup>().ClaimButtonClick();
                EngineLoop.RunSeconds(1);
            }
        }

        /// <summary>The rate popup's question and its character, name and portrait.</summary>
        private (RateAppPopupData.ContentType, string Name, string Portrait) Asked()
        {
            var popup = Opened<RateAppPopup>();
            var name = Display.Find("RateAppPopup/CharacterName").GetComponent<UnityEngine.UI.Text>().text;
            return (((RateAppPopupData)popup.Data).Type, name, Display.Find("RateAppPopup/CharacterImage").GetComponent<UnityEngine.UI.Image>().sprite?.name);
        }

        private void Win(int times)
        {
            for (var i = 0; i < times; i++)
            {
                Get<RateAppManager>().TraceTriggerAction(RateAppHandler.TriggerLevelUp, true);
            }

            EngineLoop.Frame();
        }

        [Fact]
        public void PlayerIsAskedAfterTenWinsThenAfterTwentyMoreOnceTheCooldownPassedUntilTheyRate()
        {
            StartAt(2);
            Win(9);
            Assert.False(Popups.IsOpen<RateAppPopup>());
            Win(1);
            var (question, name, portrait) = Asked();
            Assert.Equal(RateAppPopupData.ContentType.Like, question);
            Assert.Contains((name, portrait), new[] { ("Meg", "Meg_Happy_image"), ("Bruno", "Bruno_Default_image"), ("Janet", "Janet_HandsOutreached_image") });
            Popups.Hide<RateAppPopup>();
            EngineLoop.RunSeconds(1);

            // Twenty more wins within the three-hour cooldown do not ask; kept across a restart.
            Win(19);
            Restart();
            Win(1);
            Assert.False(Popups.IsOpen<RateAppPopup>());
            EngineLoop.FrameTime = 100f;
            EngineLoop.RunSeconds(3 * 60 * 60);
            EngineLoop.FrameTime = 1 / 60f;
            Win(1);

            // Yes, they like it; yes, they rate it (asked by the same character): the store opens and nobody asks again.
            var like = Asked();
            Assert.Equal(RateAppPopupData.ContentType.Like, like.Item1);
            Press("RateAppPopup/YesButton");
            EngineLoop.RunSeconds(1);
            Assert.Equal((RateAppPopupData.ContentType.Rate, like.Name, like.Portrait), Asked());
            Press("RateAppPopup/YesButton");
            Assert.Equal(new[] { "market://details?id=" + Application.identifier }, Urls);
            Assert.False(Get<RateAppManager>().IsActiveAndEnabled);
            EngineLoop.RunSeconds(1);
            Win(40);
            Assert.False(Popups.IsOpen<RateAppPopup>());
        }

        [Fact]
        public void AWinnerPastLevel100IsAskedOnceToBecomeATesterAndMailsTheStudio()
        {
            StartAt(101);
            Assert.False(Popups.IsOpen<BecomeTesterPopup>());
            WinALevel();
            Opened<BecomeTesterPopup>().ApplyTester();
            Assert.False(Popups.IsOpen<BecomeTesterPopup>());
            Assert.StartsWith("mailto:testers@studio.example?subject=I%20want%20to%20be%20tester%21&body=", Urls.Single());
            Assert.Contains("PlayerId%3a%20" + Get<FluxCore.FluxManager>().GetFluxAppUID(), Urls.Single(), System.StringComparison.OrdinalIgnoreCase);

            WinALevel();
            Assert.False(Popups.IsOpen<BecomeTesterPopup>());
        }

        [Fact]
        public void EscapeAsksBeforeQuittingAndTheAnswerRunsOnceTheDialogIsClosed()
        {
            StartAt(2);
            var openAtQuit = true;
            Application.quitting += () => openAtQuit = Popups.IsOpen<ConfirmationPopup>();
            Program.Run("key Escape");
            var confirm = Opened<ConfirmationPopup>();
            Assert.Equal("Do you want to leave the cafe?", confirm.informationLabel.GetText());
            // The dialog itself ignores Escape: only its buttons answer.
            Program.Run("key Escape");
            Press("twoButtonModeRoot/twoButtonModeDecline");
            EngineLoop.RunSeconds(1);
            Assert.False(Popups.IsOpen<ConfirmationPopup>());
            Assert.False(EngineLoop.QuitRequested);

            Program.Run("key Escape");
            Opened<ConfirmationPopup>();
            Press("twoButtonModeRoot/twoButtonModeAccept");
            Assert.True(EngineLoop.QuitRequested);
            Assert.False(openAtQuit);
        }
    }
}
