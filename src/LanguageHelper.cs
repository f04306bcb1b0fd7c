/*
 * Picks the UI language at startup and keeps it in PlayerPrefs under "Language". When nothing is
 * stored yet, Chinese and ChineseSimplified system languages map to ChineseSimplified and every
 * other language maps to English. SetLanguage both saves and applies a choice.
 */
using UnityEngine;

public class LanguageHelper
{
    // must run on start up
    public static void Init()
    {
        var language = PlayerPrefs.GetString("Language");
        if (string.IsNullOrEmpty(language))
        {
            var systemLanguage = string.Empty;
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    systemLanguage = SystemLanguage.ChineseSimplified.ToString();
                    break;
                case SystemLanguage.English:
                    systemLanguage = SystemLanguage.English.ToString();
                    break;
                default:
                    systemLanguage = SystemLanguage.English.ToString();
                    break;
            }
            PlayerPrefs.SetString("Language", systemLanguage);
        }

        // The branch above leaves the key set, so the "English" fallback applies only if a value
        // was already stored some other way.
        SetLanguage(PlayerPrefs.GetString("Language", "English"));
    }
    public static void SetLanguage(string language)
    {
        PlayerPrefs.SetString("Language", language);
        Localization.language = language;
    }
}
