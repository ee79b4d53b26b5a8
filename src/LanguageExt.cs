/*
 * Maps a language to flag sprites in a Resources folder, building the path from a fixed prefix, an
 * image name chosen by language code, and a size suffix.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using com.calnero.localization;

public static class LanguageExt
{
    const string baseName = "LanguageIcons/UI_settings_icon_";

    const string BIG = "Big";
    const string SMALL = "Small";

    static Dictionary<string, int> ark;

    public static Sprite GetSmallIcon(this Language lang)
    {
        string path = baseName + FindImageName(lang.LanguageCode) + SMALL;
        // Resources.Load returns null when no sprite exists at the path, so the caller gets null.
        Sprite sprite = Resources.Load<Sprite>(path);

        return sprite;
    }

    public static Sprite GetBigIcon(this Language lang)
    {
        string path = baseName + FindImageName(lang.LanguageCode) + BIG;
        Sprite sprite = Resources.Load<Sprite>(path);

        return sprite;
    }

    /// <summary>
    /// Unknown codes fall through to english, so every language gets some icon path; e.g. "fr" with
    /// GetBigIcon gives LanguageIcons/UI_settings_icon_frenchBig.
    /// </summary>
    private static string FindImageName(string code)
    {
        switch (code)
        {
            case "es":
                return "spanish";
            case "fr":
                return "french";
            case "de":
                return "german";
            case "it":
                return "italian";
            case "pt":
                return "portuguese";
            case "sv":
                return "swedish";
            case "tr":
                return "turkish";
            case "en":
            default:
                return "english";
        }
    }
}
