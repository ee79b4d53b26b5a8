using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace com.calnero.localization
{
    /// <summary>
    /// The game's texts by key in the active language. Resources/Localization/Languages.json lists
    /// the languages; Resources/Localization/{code}.json holds one language's strings as a flat
    /// JSON object of key to text, in which [[Name]] marks a replacement. A key the active language
    /// lacks comes from English, and a key no language has stays as it is, so plain text (a
    /// player's name) passes through. The chosen language is kept across restarts.
    /// </summary>
    public class LocalizationManager : BaseManager<LocalizationManager>
    {
        private const string Folder = "Localization/";
        private const string LanguagePrefsKey = "Localization.Language";
        private const string DefaultLanguageCode = "en";

        [Inject] private LanguageChangedSignal _languageChangedSignal;

        private List<Language> _languages = new List<Language>();
        private readonly Dictionary<string, Dictionary<string, string>> _strings = new Dictionary<string, Dictionary<string, string>>();

        public string ActiveLanguage { get; private set; } = DefaultLanguageCode;

        protected override bool IsUseAssetLoader => false;

        protected override IEnumerator InitializeManager()
        {
            _languages = JsonConvert.DeserializeObject<List<Language>>(Resources.Load<TextAsset>(Folder + "Languages").text);

            var deviceLanguage = _languages.Find(l => l.SystemLanguage == Application.systemLanguage.ToString());
            var savedCode = PlayerPrefs.GetString(LanguagePrefsKey, deviceLanguage != null ? deviceLanguage.LanguageCode : DefaultLanguageCode);
            ActiveLanguage = GetLanguage(savedCode, true).LanguageCode;

            LoadStrings(DefaultLanguageCode);
            LoadStrings(ActiveLanguage);
            SetManagerReady();
            yield break;
        }

        public List<Language> GetLanguages()
        {
            return new List<Language>(_languages);
        }

        /// <summary>
        /// The language with the code; with fallback, English when there is none.
        /// </summary>
        public Language GetLanguage(string languageCode, bool fallback)
        {
            var language = _languages.Find(l => l.LanguageCode == languageCode);
            if (language == null && fallback)
            {
                language = _languages.Find(l => l.LanguageCode == DefaultLanguageCode);
            }

            return language;
        }

        /// <summary>
        /// Makes the language active, keeps the choice and tells the subscribers and the
        /// LanguageChangedSignal. An unknown code changes nothing.
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            if (languageCode == ActiveLanguage || GetLanguage(languageCode, false) == null)
            {
                return;
            }

            ActiveLanguage = languageCode;
            PlayerPrefs.SetString(LanguagePrefsKey, languageCode);
            LoadStrings(languageCode);

            foreach (var subscriber in Subscribers.OfType<ILocalizationSubscriber>().ToList())
            {
                subscriber.LanguageChanged(languageCode);
            }

            _languageChangedSignal?.Fire();
        }

        /// <summary>
        /// The text of the key with each [[name]] of the name/value pairs replaced by the value,
        /// itself localized (a value that is no key stays as it is).
        /// </summary>
        public string GetLocalizedString(string key, params string[] replacements)
        {
            var text = Lookup(key);
            if (replacements != null)
            {
                for (int i = 0; i + 1 < replacements.Length; i += 2)
                {
                    text = text.Replace("[[" + replacements[i] + "]]", Lookup(replacements[i + 1]));
                }
            }

            return text;
        }

        /// <summary>
        /// The key's text in every loaded language, as language code and text pairs, for the push
        /// notifications that reach players of all languages.
        /// </summary>
        public string[] GetLocalizedStrings(string key)
        {
            var result = new List<string>();
            foreach (var language in _languages)
            {
                if (_strings.TryGetValue(language.LanguageCode, out var strings) && key != null && strings.TryGetValue(key, out var text))
                {
                    result.Add(language.LanguageCode);
                    result.Add(text);
                }
            }

            return result.ToArray();
        }

        public List<string> GetLocalizationKeysWithPrefix(string prefix)
        {
            return StringsOf(ActiveLanguage).Keys.Union(StringsOf(DefaultLanguageCode).Keys)
                .Where(k => k.StartsWith(prefix)).ToList();
        }

        /// <summary>
        /// Only English and the active language are read at start; this reads the others.
        /// </summary>
        public void LoadAllPartialTranslations()
        {
            foreach (var language in _languages)
            {
                LoadStrings(language.LanguageCode);
            }
        }

        /// <summary>
        /// The active language's font, or null when it uses the labels' own.
        /// </summary>
        public Font GetActiveFont()
        {
            var language = GetLanguage(ActiveLanguage, true);
            return language == null || string.IsNullOrEmpty(language.Font) ? null : Resources.Load<Font>("Fonts/" + language.Font);
        }

        private string Lookup(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key ?? string.Empty;
            }

            if (StringsOf(ActiveLanguage).TryGetValue(key, out var text) || StringsOf(DefaultLanguageCode).TryGetValue(key, out text))
            {
                return text;
            }

            return key;
        }

        private Dictionary<string, string> StringsOf(string languageCode)
        {
            return _strings.TryGetValue(languageCode, out var strings) ? strings : new Dictionary<string, string>();
        }

        /// <summary>
        /// A language without a strings file has none of its own and shows English.
        /// </summary>
        private void LoadStrings(string languageCode)
        {
            if (_strings.ContainsKey(languageCode))
            {
                return;
            }

            var asset = Resources.Load<TextAsset>(Folder + languageCode);
            _strings[languageCode] = asset == null
                ? new Dictionary<string, string>()
                : JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
        }
    }
}
