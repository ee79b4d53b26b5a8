/*
 * Each test drives the host's startup: StartToPlayButton starts the project context, loads the
 * "PreLoader" scene and runs frames until the preloader's play button is active, and Play clicks
 * that button and waits until a single scene is loaded. Managers are then resolved from the
 * project container through Get, and the tests check the cached area data and manager readiness, a
 * new player's name-entry cutscene with its server log, and a returning player's offer and spin.
 * StartToPlayButton must come first in each test, since it sets _preloader, which Play uses.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.inventoryManager;
using FluxCore;
using FluxCore.DataGenerator;
using Host;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Tests.Data
{
    /// <summary>The shipped collections, translations and placeholders, through the host's project context and scenes.</summary>
    public class DataTests : EngineTest
    {
        /// <summary>
        /// Set by StartToPlayButton; null until then.
        /// </summary>
        private Preloader _preloader;

        /// <summary>
        /// xUnit builds a new instance for each test, so the scenes are registered again before
        /// every test.
        /// </summary>
        public DataTests() => Scenes.RegisterAll();

        /// <summary>
        /// Resolves from the project container, so it is only valid once StartToPlayButton has
        /// created the project context.
        /// </summary>
        private static T Get<T>() => (T)ProjectContext.Instance.Container.Resolve(typeof(T));

        /// <summary>The host's start: the project context, then "PreLoader", run until the play button shows.</summary>
        private void StartToPlayButton()
        {
            Project.Start();
            SceneManager.LoadScene(Scenes.PreLoader);
            // One frame lets the scene load complete, so that FindObjectOfType can find its
            // Preloader.
            EngineLoop.Frame();
            _preloader = Object.FindObjectOfType<Preloader>();
            // Allows up to 30 seconds; RunUntil returns false on timeout, which fails the test.
            Assert.True(EngineLoop.RunUntil(() => _preloader.playButton.gameObject.activeSelf, 30));
        }

        private void Play()
        {
            EngineLoop.Click(_preloader.playButton.gameObject);
            // Waits up to 5 seconds after the click for only one scene to remain loaded.
            Assert.True(EngineLoop.RunUntil(() => SceneManager.sceneCount == 1, 5));
        }

        [Fact]
        public void ThePreloaderWaitsPassAndEveryCollectionIsRead()
        {
            StartToPlayButton();

            // The area's template and locators are cached, the main scene is loaded behind the loading screen.
            var area = Get<AreaDataManager>().GetAreaById(1);
            Assert.NotNull(area.GetTemplate());
            Assert.NotNull(area.GetLocator());
            Assert.True(SceneManager.GetSceneByName(Scenes.Main).isLoaded);
            var managers = new List<bool>
            {
                AreaDataManager.IsManagerActiveAndReady(), ItemDataManager.IsManagerActiveAndReady(), CharacterInfoManager.IsManagerActiveAndReady(),
                SkinInfoManager.IsManagerActiveAndReady(), FoodManager.IsManagerActiveAndReady(), IdleManager.IsManagerActiveAndReady(),
                DialogManager.IsManagerActiveAndReady(), CutsceneManager.IsManagerActiveAndReady(), SpeechManager.IsManagerActiveAndReady(),
                SpinManager.IsManagerActiveAndReady(), SpecialOfferManager.IsManagerActiveAndReady(), OutOfMovesOfferManager.IsManagerActiveAndReady(),
                CustomerGroupManager.IsManagerActiveAndReady(), GameConfigurationManager.IsManagerActiveAndReady(), ExtendedQuestManager.IsManagerActiveAndReady(),
            };
            Assert.All(managers, Assert.True);
        }

        // S5 on level 1, and C3 (PlayerNameEnter): the first-time name entry is logged as it opens, as its field is
        // chosen and with the name, which is saved and then spoken.
        [Fact]
        public void ANewPlayerIsWelcomedNamedAndCalledByName()
        {
            StartToPlayButton();
            Play();
            var cutscenes = SingletonComponent<CutsceneManager>.Instance;
            Assert.Equal("gamestart", cutscenes.currentCutscene.CutsceneName);
            var popups = Get<PopupManager>();
            // StoryPlayer taps Next on every dialog while waiting, so the cutscene can reach the
            // popup.
            Assert.True(StoryPlayer.RunUntil(popups.IsOpen<NameEnterPopup>, 10));

            var namePopup = popups.GetActivePopup<NameEnterPopup>();
            // One frame lets the popup start before its field and buttons are looked up.
            EngineLoop.Frame();
            var field = namePopup.GetComponentInChildren<InputField>(true);
            // The field is clicked before its text is set, so choosing it happens before any name
            // exists.
            EngineLoop.Click(field.gameObject);
            field.text = "Ada";
            EngineLoop.Click(namePopup.GetComponentsInChildren<Button>(true).First(b => b.name == "OKButton").gameObject);
            Assert.True(StoryPlayer.RunUntil(() => DialogWindow.instance.Speech.text.text.StartsWith("Nice to meet you, Ada!"), 10));
            Assert.True(StoryPlayer.RunUntil(() => !cutscenes.IsAnyCutsceneRunning(), 10));
            Assert.Equal("Ada", Get<DataManager>().GetFluxData<FluxCommonData>("Common").Name);
            var user = FluxManager.Instance.GetFluxAppUID();
            // Waits up to 10 seconds until this user's server log holds all three action ids, and
            // the line with 200012 must also contain the name.
            Assert.True(EngineLoop.RunUntil(() => new[] { "\"id\":200010,", "\"id\":200011,", "\"id\":200012," }
                .All(id => Backend.GameServer.ReadLog(user).Any(l => l.Contains(id) && (id != "\"id\":200012," || l.Contains("Ada")))), 10));
        }

        [Fact]
        public void AReturningPlayerGetsTheOfferOfHisLevelAndASpinLandsOnAnUnlockedPrize()
        {
            // Level 2 was won last time.
            PlayerPrefs.SetInt("LEVEL_COMMIT", 2);
            // The level commit key is set before startup so that the start reads it.
            StartToPlayButton();
            Play();
            var offers = Get<SpecialOfferManager>();
            Assert.True(EngineLoop.RunUntil(offers.HaveActiveOffer, 5));
            Assert.Equal("big_pack", offers.GetActiveSpecialOffer().PaymentPackage.referenceId);

            // The wheel's eight slices; the jackpot holds boosters not unlocked yet, so it weighs nothing.
            Get<PopupManager>().Show<SpinPopup>();
            // Runs 1.5 seconds of frames before the inventory is read.
            EngineLoop.RunSeconds(1.5f);
            var inventory = Get<DataManager>().GetFluxData<FluxInventoryData>("Inventory");
            // Expects 100 coins and no Rainbow booster key in the inventory.
            Assert.Equal(100, inventory.Score[((int)ScoreType.Coin).ToString()]);
            Assert.False(inventory.Booster.ContainsKey(((int)BoosterType.Rainbow).ToString()));
        }
    }
}
