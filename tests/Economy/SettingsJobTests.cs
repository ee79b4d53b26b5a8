/*
 * Starts at level 2, opens settings from the HUD and presses its buttons as the host's user would.
 * It checks the switches, the shown texts, the actions logged and the addresses recorded in Urls
 * from the OpenURL log lines. Restart shows which choices are saved: the language, and, in the
 * notification tests, the notification switch. Shown reads the Text at a display path; HudShown
 * reads the Visible flag of the HUD's top-left animator.
 */
using System.Collections.Generic;
using System.Linq;
using Billing;
using com.calnero.localization;
using com.calnero.notification;
using com.calnero.quests;
using com.calnero.sounds;
using FluxCore;
using FluxCore.DataGenerator;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Economy
{
    /// <summary>E11–E16: the settings popup, from the HUD's settings button.</summary>
    public class SettingsJobTests : EconomyTest
    {
        /// <summary>
        /// Every test here begins through this helper, so each has the settings popup open and
        /// started.
        /// </summary>
        private void OpenSettings()
        {
            StartAt(2);
            Press("Hud/SettingsButton");
            Opened<SettingsPopup>();
        }

        private static string Shown(string name) => Display.Find(name).GetComponent<Text>().text;

        /// <summary>
        /// False while settings is open, and true again a second after it closes.
        /// </summary>
        private bool HudShown => Display.Find("Hud/TopLeftAreaAnimator").GetComponent<Animator>().GetBool("Visible");

        [Fact]
        public void SettingsSwitchSoundMusicAndNotificationsAndShowTheVersionAndPlayerId()
        {
            OpenSettings();
            Assert.Equal("Version 1.2.0", Shown("SettingsPopup/Version"));
            Assert.Equal("Player ID: " + Get<FluxManager>().GetFluxAppUID(), Shown("SettingsPopup/PlayerId"));
            Assert.False(HudShown);

            // Sound, music and notifications are each pressed once to turn them off.
            Press("SettingsPopup/SoundButton");
            Press("SettingsPopup/MusicButton");
            Press("SettingsPopup/NotificationButton");
            Assert.False(Get<SoundManager>().SoundEnable);
            Assert.False(Get<SoundManager>().MusicEnable);
            Assert.False(Get<NotificationManager>().NotificationEnabled);
            // With music off, the on button no longer shows; sound is turned back on through its
            // off-state button, SoundOffButton.
            Assert.Null(Display.Find("SettingsPopup/MusicButton"));
            Press("SettingsPopup/SoundOffButton");
            Assert.True(Get<SoundManager>().SoundEnable);
            // Only ids 200400–200404 are kept. They follow press order: sound off, music off,
            // notifications off, sound on.
            Assert.Equal(new[] { 200400, 200401, 200403, 200402 }, Actions.Select(a => a.Id).Where(id => id >= 200400 && id <= 200404));

            Press("SettingsPopup/CloseButton");
            // The close takes a moment; the HUD is visible again only after it has run.
            EngineLoop.RunSeconds(1);
            Assert.True(HudShown);
        }

        [Fact]
        public void ALanguageChosenFromSettingsIsShownAtOnceAndKept()
        {
            OpenSettings();
            var changes = 0;
            // Counts how often LanguageChangedSignal fires; one choice must fire it exactly once.
            Get<LanguageChangedSignal>().Listen(() => changes++);
            Assert.Equal("UI_settings_icon_englishSmall", Display.Find("SettingsPopup/LangImage").GetComponent<Image>().sprite.name);
            Press("SettingsPopup/TranslationButton");
            Opened<LanguageSelectPopup>();
            // #N picks the Nth clone of the language button prefab: #1 is English, shown as
            // selected, and #4 switches to "de".
            Assert.Equal("English", Shown("LanguageButtonPrefab(Clone)#1/SelectedText"));
            Press("LanguageButtonPrefab(Clone)#4/_button");

            Assert.Equal("de", Get<LocalizationManager>().ActiveLanguage);
            Assert.Equal(1, changes);
            Assert.Equal("Deutsch", Shown("LanguageButtonPrefab(Clone)#4/SelectedText"));
            Assert.Equal("English", Shown("LanguageButtonPrefab(Clone)#1/UnselectedText"));
            // The flag icon and the player id label change at once, without reopening the popup.
            Assert.Equal("UI_settings_icon_germanSmall", Display.Find("SettingsPopup/LangImage").GetComponent<Image>().sprite.name);
            Assert.StartsWith("Spieler-ID: ", Shown("SettingsPopup/PlayerId"));
            Restart();
            // The chosen language is saved and comes back after Restart.
            Assert.Equal("de", Get<LocalizationManager>().ActiveLanguage);
        }

        [Fact]
        public void SupportOpensTheFormWithTheGameVersionPlayerAndWhetherTheyPaid()
        {
            OpenSettings();
            Press("SettingsPopup/SupportButton");
            var player = Get<FluxManager>().GetFluxAppUID();
            Assert.StartsWith("https://calnero.freshdesk.com/widgets/feedback_widget/new?", Urls.Single());
            // The support form address carries the game version, the player id, a paid flag (False
            // so far) and the ticket type as query fields.
            Assert.All(new[] { "version_152386]=1.2.0&", "player_id_152386]=" + player + "&", "custom_field_152386]=False&", "ticket_type]=Question&" },
                part => Assert.Contains(part, Urls.Single()));

            // A paid package is bought before the second press.
            BillingStore.MarkNextPurchasePaid("coins_1");
            Get<FluxPaymentManager>().BuyPackage(Get<FluxPaymentManager>().GetPackages().Find(p => p.referenceId == "coins_1"));
            Popups.Hide<PaymentSuccessPopup>();
            EngineLoop.Frame();
            Press("SettingsPopup/SupportButton");
            // Urls.Last is the form opened second; its paid flag now reads True.
            Assert.Contains("custom_field_152386]=True&", Urls.Last());
        }

        [Fact]
        public void TheTermsAndThePrivacyPolicyOpenInTheBrowser()
        {
            OpenSettings();
            Press("SettingsPopup/TermofUseButton");
            Press("SettingsPopup/PrivacyPolicyButton");
            // The terms and privacy pages open in press order.
            Assert.Equal(new[] { "http://www.calnero.com/termsofservice/", "http://www.calnero.com/privacypolicy/" }, Urls);
        }

        [Fact]
        public void RateUsOpensTheGamesStorePage()
        {
            OpenSettings();
            Press("SettingsPopup/RateUsButton");
            // The store page is built from Application.identifier.
            Assert.Equal(new[] { "market://details?id=" + Application.identifier }, Urls);
        }

        [Fact]
        public void ThePlayerAndOnceTheDuckCameItsNameAreChangedFromSettings()
        {
            OpenSettings();
            var names = new List<string>();
            Get<NameEnterSignal>().Listen(names.Add);
            Get<PetNameEnterSignal>().Listen(names.Add);
            var common = Get<DataManager>().GetFluxData<FluxCommonData>("Common");

            Press("SettingsPopup/NameButton");
            Opened<NameEnterPopup>();
            // Program.Run("type …") enters the text into the field as the host's user would.
            Program.Run("type NameEnterPopup/NameField Bea");
            Press("NameEnterPopup/OKButton");
            Assert.Equal("Bea", common.Name);
            Assert.Contains(Actions, a => a.Id == 200406);
            // The field shows the saved name; an empty name is the default one.
            Press("SettingsPopup/NameButton");
            Opened<NameEnterPopup>();
            var field = Display.Find("NameEnterPopup/NameField").GetComponent<InputField>();
            Assert.Equal("Bea", field.text);
            field.text = "";
            Press("NameEnterPopup/OKButton");
            // Saving an empty field stores the default name.
            Assert.Equal("default.name", common.Name);

            // The duck comes with its quest; then the player picks whose name to change.
            var quests = Get<QuestManager>();
            // Quest 97 must be activated first, or CompleteQuest cannot find it in
            // activeQuestCollection.
            quests.ActivateQuest(quests.questCollection.FindQuestById(97));
            quests.CompleteQuest(quests.activeQuestCollection.FindQuestById(97));
            Press("SettingsPopup/NameButton");
            Opened<NameEnterSelectionPopup>();
            Press("NameEnterSelectionPopup/PetNameButton");
            Opened<PetNameEnterPopup>();
            Program.Run("type PetNameEnterPopup/NameField Quack");
            Press("PetNameEnterPopup/OKButton");
            Assert.Equal("Quack", common.PetName);
            // Each player name saved fires NameEnterSignal, the default one included, and the
            // pet's name fires PetNameEnterSignal. That gives Bea, default.name, Quack in order.
            Assert.Equal(new[] { "Bea", "default.name", "Quack" }, names);
            // A fresh read of the saved Common data holds the same pet name.
            Assert.Equal("Quack", Get<DataManager>().GetFluxData<FluxCommonData>("Common").PetName);
        }
    }
}
