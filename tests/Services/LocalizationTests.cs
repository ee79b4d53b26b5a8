using com.calnero.localization;
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Services
{
    public class LocalizationTests : ServicesTest
    {
        private static LocalizedLabelUI MakeLabel()
        {
            var gameObject = new GameObject("Label");
            gameObject.AddComponent<Text>();
            return gameObject.AddComponent<LocalizedLabelUI>();
        }

        [Fact]
        public void MissingKeyShowsTheKeyAndReplacementValuesAreLocalizedToo()
        {
            Start();
            var label = MakeLabel();
            label.SetLocalizationTextKey("ui.popup.no.such.key");
            Assert.Equal("ui.popup.no.such.key", label.GetText());

            label.SetLocalizationTextKey("ui.popup.settings.version");
            label.SetReplacementList("Version", "1.0.0");
            Assert.Equal("Version 1.0.0", label.GetText());

            // A player who never chose a name is called by the key "default.name"; a chosen name stays as it is.
            var localization = Get<LocalizationManager>();
            Assert.Equal("Chef and Duck", localization.GetLocalizedString("[[PlayerName]] and [[PetName]]", "PlayerName", "default.name", "PetName", "Duck"));
        }

        [Fact]
        public void ChosenLanguageReachesButtonsLabelsAndSignalAndIsKept()
        {
            Start();
            var localization = Get<LocalizationManager>();
            var signalled = 0;
            Get<LanguageChangedSignal>().Listen(() => signalled++);
            var label = MakeLabel();
            label.SetLocalizationTextKey("ui.popup.settings.title");
            Assert.Equal("Settings", label.GetText());

            var prefab = EngineLoop.CreatePrefab("LanguageButton", typeof(LanguageButton));
            var english = Object.Instantiate(prefab).GetComponent<LanguageButton>();
            var german = Object.Instantiate(prefab).GetComponent<LanguageButton>();
            english.Fill(localization.GetLanguage("en", false));
            german.Fill(localization.GetLanguage("de", false));
            Assert.True(english.SelectedText.gameObject.activeSelf);

            EngineLoop.Click(german._button.gameObject);
            Assert.Equal("de", localization.ActiveLanguage);
            Assert.Equal("Einstellungen", label.GetText());
            Assert.Equal(1, signalled);
            Assert.Equal("Deutsch", german.SelectedText.text);
            Assert.True(german.SelectedText.gameObject.activeSelf);
            Assert.False(english.SelectedText.gameObject.activeSelf);
            Assert.Equal("English", english.UnselectedText.text);

            Start(restart: true);
            Assert.Equal("de", Get<LocalizationManager>().ActiveLanguage);
        }
    }
}
