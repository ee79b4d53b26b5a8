using System;

namespace com.calnero.localization
{
    /// <summary>
    /// A language the game offers, as listed in Resources/Localization/Languages.json.
    /// SystemLanguage names the device language that picks it by default; Font, when set, is the
    /// font (under Resources/Fonts) its labels use.
    /// </summary>
    [Serializable]
    public class Language
    {
        public string LanguageCode;
        public string Name;
        public string SystemLanguage;
        public string Font;
    }
}
