/*
 * One text in every supported language. Load fills each language field from lowercase JSON keys,
 * and Get returns the field for Lang.Instance.CurLang, which Options.Load chooses from languages
 * that match these fields. DbEvent uses it for event titles and descriptions.
 */
using System;
using UnityEngine;
using utils;
using Object = UnityEngine.Object;

[Serializable]
internal class DbLocalized
{
    public string Russian;
    public string English;
    public string Italian;
    public string French;
    public string Japanese;
    public string Chinese;
    public string German;
    public string Polish;
    public string Portuguese;
    public string Korean;
    public string Indonesian;
    public string Turkish;
    public string Spanish;

    public void Load(JSONNode data)
    {
        // A missing key yields an empty string, and Get returns that empty string as is rather
        // than falling back to English.
        Russian =  data.GetKey("russian", string.Empty);
        English = data.GetKey("english", string.Empty);
        Italian = data.GetKey("italian", string.Empty);
        French = data.GetKey("french", string.Empty);
        Japanese = data.GetKey("japanese", string.Empty);
        Chinese = data.GetKey("chinese", string.Empty);
        German = data.GetKey("german", string.Empty);
        Polish = data.GetKey("polish", string.Empty);
        Portuguese = data.GetKey("portuguese", string.Empty);
        Korean = data.GetKey("korean", string.Empty);
        Indonesian = data.GetKey("indonesian", string.Empty);
        Turkish = data.GetKey("turkish", string.Empty);
        Spanish = data.GetKey("spanish", string.Empty);
    }

    // マスターデータから、言語設定に応じてデータを取り出す.
    public string Get()
    {
        // Checked in turn against CurLang; Chinese variants match only because Options.Load maps
        // them to SystemLanguage.Chinese first.
        if (Lang.Instance.CurLang == SystemLanguage.Russian) return Russian;
        if (Lang.Instance.CurLang == SystemLanguage.Italian) return Italian;
        if (Lang.Instance.CurLang == SystemLanguage.French) return French;
        if (Lang.Instance.CurLang == SystemLanguage.Japanese) return Japanese;
        if (Lang.Instance.CurLang == SystemLanguage.Chinese) return Chinese;
        if (Lang.Instance.CurLang == SystemLanguage.German) return German;
        if (Lang.Instance.CurLang == SystemLanguage.Polish) return Polish;
        if (Lang.Instance.CurLang == SystemLanguage.Portuguese) return Portuguese;
        if (Lang.Instance.CurLang == SystemLanguage.Korean) return Korean;
        if (Lang.Instance.CurLang == SystemLanguage.Indonesian) return Indonesian;
        if (Lang.Instance.CurLang == SystemLanguage.Turkish) return Turkish;
        if (Lang.Instance.CurLang == SystemLanguage.Spanish) return Spanish;
        // English, and any language not listed above, lands here.
        return English;
    }
}
