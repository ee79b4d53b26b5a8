/*
 * Checks through a label component how LocalizationManager resolves keys: an unknown key is shown
 * as written, replacement values are looked up as keys too, and a value that is a known key
 * becomes its text while any other value stays as given.
 */
using com.calnero.localization;
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Services
{
    public class LocalizationTests : ServicesTest
    {
        /// <summary>
        /// Builds a bare object holding a Text and a LocalizedLabelUI, with no prefab or scene
        /// behind it.
        /// </summary>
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
    }
}
