/*
 * Static string tables for localisation, loaded from Resources text assets made of "key=value"
 * lines. SetLanguage picks the language, records IsChinese and fills the text table, and it can
 * also fill the subtitle table. GetLanguage and GetSubtitle return null for unknown keys.
 * GetSprite loads a sprite from the folder of the current language. The tables stay null until
 * SetLanguage has filled them.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LanguageLocalization  {
    private const string Chinese = "LanguageLocalization/Chinese";
    private const string English = "LanguageLocalization/English";
    private const string Subtitle = "LanguageLocalization/Subtitle";
    private const string CNSprite = "LanguageLocalization/Sprites/CNSprite";
    private const string ENGSprite = "LanguageLocalization/Sprites/ENGSprite";

    private static Dictionary<string, string> _languageDict;

    private static Dictionary<string, string> _subtitleDict;

    /// <summary>
    /// Public field read by other scripts; it is false until SetLanguage is called with "Chinese".
    /// </summary>
    public static bool IsChinese;

    public static string GetLanguage(string key)
    {
        string value;
        // TryGetValue leaves value null when the key is missing, so an unknown key gives null
        // rather than an exception.
        _languageDict.TryGetValue(key, out value);
        return value;
    }

    /// <summary>
    /// 获取字幕
    /// </summary>
    public static string GetSubtitle(string key)
    {
        string value;
        _subtitleDict.TryGetValue(key,out value);
        return value;
    }

    public static Sprite GetSprite(string name)
    {
        string language;
        if (IsChinese)
        {
            language = CNSprite;
        }
        else
        {
            language = ENGSprite;
        }
        // Example: with IsChinese true and name "A", the path is
        // LanguageLocalization/Sprites/CNSprite/A. Resources.Load returns null if no sprite is
        // there.
        Sprite sprite = Resources.Load<Sprite>(language + "/" + name);
        return sprite;
    }

    public static void SetLanguage(string lang, bool loadSubtitle = false)
    {
        // Any string other than "Chinese" selects English.
        string language = lang == "Chinese" ? Chinese : English;
        IsChinese = lang == "Chinese";
        // The table is built only on the first call. A later call with another language updates
        // IsChinese but keeps the first language's table.
        if (_languageDict == null)
        {
            _languageDict = new Dictionary<string, string>();
            TextAsset textAsset = Resources.Load<TextAsset>(language);
            string[] rows = textAsset.text.Split('\n');
            for (int i = 0; i < rows.Length; i++)
            {
                if (!string.IsNullOrEmpty(rows[i]))
                {
                    // The first part of the row becomes the key and the second the value, so any
                    // text after a second '=' is dropped. A repeated key makes Add throw.
                    string[] values = rows[i].Split('=');
                    _languageDict.Add(values[0], values[1]);
                }
            }
        }
        if (loadSubtitle)
        {
            LoadSubtitle();
        }
    }

    private static void LoadSubtitle()
    {
        if (_subtitleDict == null)
        {
            _subtitleDict = new Dictionary<string, string>();
            TextAsset textAsset = Resources.Load<TextAsset>(Subtitle);
            string[] rows = textAsset.text.Split('\n');
            for (int i = 0; i < rows.Length; i++)
            {
                if (!string.IsNullOrEmpty(rows[i]))
                {
                    string[] values = rows[i].Split('=');
                    _subtitleDict.Add(values[0], values[1]);
                }
            }
        }
    }

}
