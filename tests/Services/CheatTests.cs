/*
 * Drives the cheat menu the way a player would. Start logs in a returning player and waits until
 * the cheat and cutscene managers are ready. SecretTaps opens the menu, Open picks a cheat's row,
 * and Type, Press and Row find argument rows by their label inside the cheat view. Apply then
 * clicks the view's apply button. Each test follows that order, Start, Open, edit, Apply, and
 * reads the outcome from the managers got through Get or from the fake game server.
 */
using System.IO;
using System.Linq;
using Backend;
using com.calnero.managers.cheatManager;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.quests;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Services
{
    /// <summary>
    /// The cheat jobs (CH0–CH24): the menu opened by the secret taps on the main scene, each cheat chosen in its
    /// list, its arguments edited in the cheat view and applied.
    /// </summary>
    public class CheatTests : GameTest
    {
        /// <summary>
        /// Looked up through Get on every access rather than held in a field.
        /// </summary>
        private PopupManager Popups => Get<PopupManager>();
        private InventoryManager Inventory => Get<InventoryManager>();

        /// <summary>A returning player (level 2) whom the server marks as staff, in the main scene.</summary>
        private void Start(bool staff = true)
        {
            ReturningPlayer(staff: staff);
            // StartGame runs the engine until the predicate is true, so the cheat list and
            // cutscenes exist before any tap.
            StartGame(() => Get<CheatManager>().IsReady() && Get<CutsceneManager>().IsReady());
        }

        /// <summary>A tap on a cell of the 3×2 grid, numbered from 1 at the bottom left.</summary>
        private static void Tap(int cell)
        {
            // Columns come from (cell-1)%3 and rows from (cell-1)/3, counted upward from the
            // bottom edge. Cell 6 gives column 2 and row 1, so the tap lands at x = 2.5·width/3
            // and y = 1.5·height/2, the centre of the top-right cell.
            EngineLoop.MouseMove(new Vector3(((cell - 1) % 3 + 0.5f) * Screen.width / 3, ((cell - 1) / 3 + 0.5f) * Screen.height / 2));
            EngineLoop.MouseDown(null);
            // A frame between press and release lets each be seen in its own frame.
            EngineLoop.Frame();
            EngineLoop.MouseUp();
            EngineLoop.Frame();
        }

        private static void SecretTaps()
        {
            // Bottom-left twice, then top-right, then top-left.
            foreach (var cell in new[] { 1, 1, 6, 4 }) Tap(cell);
            EngineLoop.Frames(2);
        }

        /// <summary>The secret taps, then the cheat's row in the list (its name without "Cheat").</summary>
        private void Open(string cheat)
        {
            SecretTaps();
            Assert.True(Popups.IsOpen<CheatPopup>());
            // Single throws when no row, or more than one, carries this text, so a renamed or
            // duplicated cheat fails here.
            var item = Object.FindObjectsOfType<CheatButtonItem>().Single(i => i.GetComponentInChildren<Text>(true).text == cheat);
            EngineLoop.Click(item.GetComponentInChildren<Button>(true).gameObject);
            EngineLoop.Frame();
        }

        /// <summary>The cheat view's row of the argument with this label.</summary>
        private static GameObject Row(string label) =>
            Object.FindObjectOfType<CheatView>().transform.Find("ArgumentParent").Cast<Transform>()
                .Single(r => r.GetComponentsInChildren<Text>(true).Any(t => t.text == label)).gameObject;

        private static void Type(string label, string text)
        {
            var field = Row(label).GetComponentInChildren<InputField>(true);
            field.text = text;
            // Assigning text fires onValueChanged but not onEndEdit, so the end-of-edit event is
            // raised by hand as a user leaving the field would.
            field.onEndEdit.Invoke(text);
        }

        /// <summary>
        /// Clicks the first Button found under the labelled row.
        /// </summary>
        private static void Press(string label) => EngineLoop.Click(Row(label).GetComponentInChildren<Button>(true).gameObject);

        private static void Apply()
        {
            EngineLoop.Click(Object.FindObjectOfType<CheatView>().transform.Find("ApplyButton").gameObject);
            // Two frames let the applied cheat's effects and popup changes settle before the test
            // asserts.
            EngineLoop.Frames(2);
        }

        private int Coins => Inventory.GetValue(ExchangeType.Score, (int)ScoreType.Coin);

        // CH0: the menu opens on the secret taps for staff only, and lists every cheat.
        [Fact]
        public void TheSecretTapsOpenTheCheatListForStaffOnly()
        {
            // A non-staff player gets no menu from the full tap sequence.
            Start(staff: false);
            SecretTaps();
            Assert.False(Popups.IsOpen<CheatPopup>());

            // The backend marks the player as staff.
            var user = GameServer.GetUser("player");
            user.Staff = true;
            GameServer.SaveUser(user);
            // Resetting with the same data path and starting again makes the client log in afresh
            // and see the staff flag.
            EngineLoop.Reset(DataPath);
            StartGame(() => Get<CheatManager>().IsReady());
            Tap(1);
            Tap(6);
            EngineLoop.Frames(2);
            // Only the first two taps of the sequence, so the menu must stay shut.
            Assert.False(Popups.IsOpen<CheatPopup>());
            SecretTaps();
            Assert.True(Popups.IsOpen<CheatPopup>());
            var listed = Object.FindObjectsOfType<CheatButtonItem>().Select(i => i.GetComponentInChildren<Text>(true).text);
            // Both sides are sorted, so the list's display order does not matter, only that names
            // match one to one.
            Assert.Equal(Get<CheatManager>().CheatList.Select(c => c.GetCheatName()).OrderBy(n => n), listed.OrderBy(n => n));
            Assert.Equal(24, listed.Count());
            // The server log must get an action entry with id 0 within the bound of 10.
            Assert.True(EngineLoop.RunUntil(() => GameServer.ReadLog("player").Any(l => l.Contains("\"type\":\"action\"") && l.Contains("\"id\":0,")), 10));
        }

        // CH1
        [Fact]
        public void ScoresAreIncreasedOrSet()
        {
            Start();
            Open("Scores");
            // Applying with the defaults leaves the player at 50 coins.
            Apply();
            Assert.Equal(50, Coins);

            var dropdown = Row("Action").GetComponentInChildren<Dropdown>(true);
            // FindIndex returns -1 if no option reads "Set", which would leave the dropdown with
            // no valid choice.
            dropdown.value = dropdown.options.FindIndex(o => o.text == "Set");
            Type("Coin", "1234");
            Apply();
            // With Set chosen the typed amount replaces the balance instead of adding to it.
            Assert.Equal(1234, Coins);
        }

        // CH2
        [Fact]
        public void PaymentHistoryIsWritten()
        {
            Start();
            Open("Payment");
            Type("TotalPayment", "25");
            Type("LastPaymentTime", "1600000000");
            Apply();
            var payment = Get<DataManager>().GetFluxData<FluxPaymentData>("Payment");
            Assert.Equal(25, payment.TotalPayment);
            // Both typed values come back unchanged in the saved payment data.
            Assert.Equal(1600000000, payment.LastPaymentTime);
        }

        // CH3
        [Fact]
        public void UnlimitedLivesStartAndEnd()
        {
            Start();
            Open("UnlimitedLife");
            Apply();
            var lives = Get<LifeManager>();
            Assert.True(lives.IsLimitless);
            // The range allows for time that passes between Apply and this read, out of a span of
            // at most 1800.
            Assert.InRange(lives.GetLimitlessRemainTime(), 1790, 1800);
            Press("End Limitless Mode");
            Assert.False(lives.IsLimitless);
        }

        // CH4
        [Fact]
        public void EveryBoosterIsUnlocked()
        {
            Start();
            Open("BoosterUnlock");
            Apply();
            // Enumerable.Range(1, 5) yields boosters 1 through 5.
            Assert.All(Enumerable.Range(1, 5), b => Assert.True(Get<UnlockManager>().IsUnlocked(UnlockType.Booster, b)));
        }

        // CH5
        [Fact]
        public void GiftCountersAreCleared()
        {
            ReturningPlayer(staff: true);
            // Integer division of the server's seconds by 86400 gives today's whole-day index.
            // Tagged with the current period, the stored counters count as today's: one gift sent
            // to "friend".
            GameServer.SetTmpData("player", "gifts", "{\"Period\":" + GameServer.ToSeconds(GameServer.Now) / 86400 + ",\"Data\":{\"gsl\":[\"friend\"]}}");
            StartGame(() => Get<SocialInteractionManager>().IsReady());
            Assert.Equal(1, Get<SocialInteractionManager>().SendGiftCount());
            Open("Gift");
            Press("Clear Gift Counters");
            Assert.Equal(0, Get<SocialInteractionManager>().SendGiftCount());
            // Clearing also reaches the server copy of the gift data.
            Assert.DoesNotContain("friend", GameServer.GetTmpData("player", "gifts"));
        }

        // CH6: with the cheat on, the comeback reward waits seconds instead of hours.
        [Fact]
        public void TheComebackIntervalIsCountedInSeconds()
        {
            Start();
            Open("ComebackReward");
            // The toggle is set directly. Only text fields need the end-edit event.
            Row("Active").GetComponentInChildren<Toggle>(true).isOn = true;
            Type("Interval(Seconds)", "60");
            Apply();
            Assert.False(Popups.IsOpen<CheatPopup>());

            // The server clock moves 2 minutes ahead, past the 60-second interval. The reset and
            // restart make the client read the new time.
            GameServer.SetTimeOffset(System.TimeSpan.FromMinutes(2));
            EngineLoop.Reset(DataPath);
            StartGame(() => Get<ComebackManager>().IsReady());
            Assert.True(EngineLoop.RunUntil(() => Popups.IsOpen<ComebackPopup>(), 5));
        }

        // CH7 and CH21: the special-offer and customer cheats do nothing.
        [Theory]
        [InlineData("SpecialOffer")]
        [InlineData("Customer")]
        public void CheatsWithoutEffectChangeNothing(string cheat)
        {
            Start();
            var offers = Get<DataManager>().GetFluxData<FluxSpecialOffersData>("SpecialOffers");
            // The active offer id is kept so the unchanged state can be compared after Apply.
            var active = offers.ActiveOfferId;
            Open(cheat);
            Apply();
            Assert.Equal(active, Get<DataManager>().GetFluxData<FluxSpecialOffersData>("SpecialOffers").ActiveOfferId);
            Assert.False(Popups.IsOpen<ConfirmationPopup>());
            // No confirmation appears and the menu stays open, so Apply had no visible effect.
            Assert.True(Popups.IsOpen<CheatPopup>());
        }

        // CH8: the wheel was spun a while ago; its cooldown is cut, then ended by Force Open.
        [Fact]
        public void SpinTimersAreSetAndTheWheelForcedOpen()
        {
            Start();
            var spin = Get<SpinManager>();
            // A spin first, so a cooldown is running for the cheat to change.
            spin.OnSpin();
            Open("Spin");
            Type("TimeIntervalAsSeconds", "600");
            Type("RemainingTime", "30");
            Apply();
            Assert.Equal(600, spin.GetTimeInterval());
            // A lower bound of 28 allows for time passing after Apply.
            Assert.InRange(spin.GetRemainingTime(), 28, 30);

            Press("Force Open");
            Assert.Equal(0, spin.GetRemainingTime());
            Assert.True(Popups.IsOpen<SpinPopup>());
            // Force Open zeroes the timer, shows the wheel and closes the menu.
            Assert.False(Popups.IsOpen<CheatPopup>());
        }

        // CH9
        [Fact]
        public void SpinPrizeWeightsAreEdited()
        {
            Start();
            var package = Get<SpinManager>().SpinPackageCollection.Packages.First();
            Open("SpinReward");
            // Each prize's row is labelled with its package name.
            Type(package.Name, "77");
            Apply();
            // The weight changes on the same package object the manager holds.
            Assert.Equal(77, package.Weight);
        }

        // CH10
        [Fact]
        public void TheLevelIsSetAndItsBoostersUnlocked()
        {
            Start();
            Open("Level");
            Type("LevelSet", "30");
            Apply();
            Assert.Equal(30, Get<MockScoreManager>().GetLevel());
            // Level 30 brings the Hammer booster's unlock with it.
            Assert.True(Get<UnlockManager>().IsUnlocked(UnlockType.Booster, (int)global::Match3.BoosterType.Hammer));
        }

        // CH11: the quests before 31 are done and claimed, and the main scene reloads on it.
        [Fact]
        public void TheStoryJumpsToAQuest()
        {
            Start();
            Open("Quest");
            // Each episode's button goes by the episode's name.
            Assert.NotNull(Row("End Of Day 2"));
            Type("QuestIdSet", "31");
            Apply();
            // Success needs the main scene loaded alone, with a SceneContext whose container
            // differs from the test's own, which shows the scene was loaded again.
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName(global::Host.Scenes.Main).isLoaded && SceneManager.sceneCount == 1
                && Object.FindObjectOfType<Zenject.SceneContext>().Container != Container, 20));
            var quests = Get<QuestManager>();
            Assert.True(quests.questCollection.FindQuestById(29).isAccepted);
            Assert.True(quests.questCollection.FindQuestById(30).isAccepted);
            // Quests 29 and 30 end up accepted while 31, the target, does not.
            Assert.False(quests.questCollection.FindQuestById(31).isAccepted);
        }

        // CH12
        [Fact]
        public void AutoPlayStarts()
        {
            Start();
            Open("AutoPlay");
            Apply();
            Assert.False(Popups.IsOpen<CheatPopup>());
            // MaxLevel falls back to 100 when the configuration lacks it, and the player's level
            // must equal it.
            Assert.Equal(Get<GameConfigurationManager>().GetIntConfiguration("MaxLevel", 100), Get<MockScoreManager>().GetLevel());
        }

        // CH13
        [Fact]
        public void ACutsceneIsPlayedByItsButtonAndRemembered()
        {
            Start();
            Open("Cutscene");
            Press("task4_post");
            Assert.Equal("task4_post", Get<CutsceneManager>().currentCutscene.CutsceneName);
            // The chosen cutscene is also stored under this PlayerPrefs key.
            Assert.Equal("task4_post", PlayerPrefs.GetString("CheatCutsceneKey"));
            Assert.False(Popups.IsOpen<CheatPopup>());
        }

        // CH14
        [Fact]
        public void ADialogIsPlayedByIdWithItsTitle()
        {
            Start();
            Open("Dialog");
            Row("TitleEnable").GetComponentInChildren<Toggle>(true).isOn = true;
            Type("DialogID", "task1_pre");
            Apply();
            // Waits until the dialog window exists and its speech text is non-empty.
            Assert.True(EngineLoop.RunUntil(() => DialogWindow.instance != null && DialogWindow.instance.Speech.text.text.Length > 0, 5));
            Assert.True(DialogDebugTitle.Active);
            // With the title toggle on, the debug title shows the dialog id.
            Assert.Equal("task1_pre", DialogWindow.instance.GetComponentInChildren<DialogDebugTitle>(true).GetComponentInChildren<Text>(true).text);
        }

        // CH15
        [Fact]
        public void TheIntroShows()
        {
            Start();
            Open("Intro");
            Apply();
            Assert.True(Popups.IsOpen<IntroPopup>());
        }

        // CH16
        [Fact]
        public void AnyPopupOpensByItsName()
        {
            Start();
            Open("PopupShow");
            var dropdown = Row("popup").GetComponentInChildren<Dropdown>(true);
            dropdown.value = dropdown.options.FindIndex(o => o.text == "SettingsPopup");
            Apply();
            Assert.True(Popups.IsOpen<SettingsPopup>());
        }

        // CH17
        [Fact]
        public void TheRatePromptIsForced()
        {
            Start();
            Open("RateAppShow");
            Apply();
            // The cheat popup is hidden before waiting up to 5 for the rate prompt.
            Popups.Hide<CheatPopup>();
            Assert.True(EngineLoop.RunUntil(() => Popups.IsOpen<RateAppPopup>(), 5));
        }

        // CH18
        [Fact]
        public void ATestNotificationIsScheduled()
        {
            Start();
            Open("Notification");
            Apply();
            // Single requires exactly one scheduled notification with id 1000.
            var scheduled = Device.LocalNotifications.Scheduled.Single(n => n.Id == 1000);
            Assert.Equal("Notification Title", scheduled.Title);
        }

        // CH19: the panel lists the characters and the first one's animations, plays one, and goes.
        [Fact]
        public void TheAnimationPanelPlaysACharactersAnimation()
        {
            Start();
            Open("CharacterAnimation");
            Apply();
            var panel = Object.FindObjectOfType<CheatAnimation>();
            Assert.Equal("DialogCanvas", panel.transform.parent.name);
            // One frame passes before the dropdowns are read.
            EngineLoop.Frame();
            var dropdowns = panel.GetComponentsInChildren<Dropdown>(true);
            Assert.Equal(new[] { "Meg", "Bruno", "Janet", "Customer1" }, dropdowns.Single(d => d.name == "CharacterDropdown").options.Select(o => o.text));
            Assert.Equal(new[] { "Wave", "Clap", "SitEat" }, dropdowns.Single(d => d.name == "AnimationDropdown").options.Select(o => o.text));

            // Play: a new Meg, turned to the default 135°, waves.
            EngineLoop.Click(panel.transform.Find("PlayButton").gameObject);
            var meg = UnityEngine.GameObject.Find("Meg");
            // The precision argument compares to one decimal place.
            Assert.Equal(135f, meg.transform.eulerAngles.y, 1);
            Assert.True(EngineLoop.RunUntil(() => meg.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Wave"), 2));
            EngineLoop.Click(panel.transform.Find("ExitButton").gameObject);
            EngineLoop.Frame();
            // Unity's overloaded == makes destroyed objects equal null, so both the panel and the
            // spawned Meg were destroyed.
            Assert.True(panel == null && meg == null);
        }

        // CH20
        [Fact]
        public void MapAreasAreHiddenAndShown()
        {
            Start();
            Open("Render");
            Row("EnableAreas").GetComponentInChildren<Toggle>(true).isOn = false;
            Apply();
            // FindObjectsOfTypeAll also returns inactive objects, which FindObjectsOfType skips,
            // so hidden areas are still checked.
            Assert.All(Resources.FindObjectsOfTypeAll<MapAreaComponent>(), a => Assert.False(a.gameObject.activeSelf));
            Row("EnableAreas").GetComponentInChildren<Toggle>(true).isOn = true;
            Apply();
            Assert.All(Resources.FindObjectsOfTypeAll<MapAreaComponent>(), a => Assert.True(a.gameObject.activeSelf));
        }

        // CH22, and CH0's error popup: the crash throws, and the cheat view shows it with its OK.
        [Fact]
        public void ACrashShowsTheCheatError()
        {
            Start();
            Open("Crash");
            Apply();
            var error = Popups.GetActivePopup<ConfirmationPopup>();
            Assert.Equal("Cheat Error", error.titleLabel.GetText());
            Assert.Contains("forced crash", error.informationLabel.GetText());
            EngineLoop.Click(error.oneButtonModeAccept.gameObject);
            // Clicking the single OK closes the error popup within 3.
            Assert.True(EngineLoop.RunUntil(() => !Popups.IsOpen<ConfirmationPopup>(), 3));
        }

        // CH23: its blocks are cleared (the fill itself writes until the disk is full).
        [Fact]
        public void DiskFillBlocksAreCleared()
        {
            Start();
            // A block file is written by hand, so clearing has something to remove without running
            // the fill.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "disk_fill_0"), "x");
            Open("DiskFill");
            Press("Clear Disk Fill");
            // Every file matching disk_fill_* in the persistent data path must be gone.
            Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "disk_fill_*"));
        }

        // CH24
        [Fact]
        public void MemoryIsFreed()
        {
            Start();
            Open("GarbageCollect");
            // The count of full collections is taken before Apply, and must have grown by at least
            // one afterwards.
            var collections = System.GC.CollectionCount(System.GC.MaxGeneration);
            Apply();
            Assert.True(System.GC.CollectionCount(System.GC.MaxGeneration) > collections);
        }
    }
}
