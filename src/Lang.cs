using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Texts of the game by key, one table per language in Resources/Lang/&lt;Language&gt;.json (a flat
/// object key → text). A language without a table, or a key missing from it, falls back to English.
/// </summary>
internal class Lang
{
    private const string TablePath = "Lang/";

    public static Lang Instance { get; private set; }

    /// <summary>
    /// The chosen language, even when its texts come from English.
    /// </summary>
    public SystemLanguage CurLang { get; private set; }

    private Dictionary<string, string> _english = new Dictionary<string, string>();
    private Dictionary<string, string> _texts = new Dictionary<string, string>();

    public Lang()
    {
        CurLang = SystemLanguage.English;
        Instance = this;
    }

    public void Load()
    {
        _english = LoadTable(SystemLanguage.English) ?? new Dictionary<string, string>();
        SetLang(CurLang);
    }

    public void SetLang(SystemLanguage lang)
    {
        CurLang = lang;
        _texts = lang == SystemLanguage.English ? _english : LoadTable(lang) ?? _english;
    }

    /// <summary>
    /// The text of key in the current language, formatted with args when there are any; an unknown
    /// key comes back as the key itself.
    /// </summary>
    public static string Get(string key, params object[] args)
    {
        string text = Instance != null ? Instance.Find(key) : key;
        if (args == null || args.Length == 0)
        {
            return text;
        }
        return string.Format(text, args);
    }

    /// <summary>
    /// All keys of the current language's table, in table order.
    /// </summary>
    public static List<string> GetKeys()
    {
        return Instance != null ? new List<string>(Instance._texts.Keys) : new List<string>();
    }

    private string Find(string key)
    {
        string text;
        if (key == null)
        {
            return null;
        }
        if (_texts.TryGetValue(key, out text) || _english.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    private static Dictionary<string, string> LoadTable(SystemLanguage lang)
    {
        string text = ResStorage.GetText(TablePath + lang);
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        return JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
    }
}
