/*
 * Player options saved under the name options. Load picks a default language from the system
 * language, lets a stored lang override it, and hands the result to Lang; Save writes the same
 * four keys that Load reads.
 */
using UnityEngine;
using utils;

// ゲームのオプション設定

internal class Options : IWantSave, ISoundOptions
{
    public SystemLanguage CurLang;

    public Options()
    {
        WanterName = "options";
    }

    public bool Sound { get; set; }
    public bool Music { get; set; }
    public bool NotifsOn { get; set; }

    public override void Load(JSONNode data)
    {
        var sysLang = Application.systemLanguage;
        // Chinese variants, and Ukrainian or Belarusian, fold into languages DbLocalized has
        // fields for; any other unlisted language becomes English.
        if (sysLang == SystemLanguage.ChineseSimplified || sysLang == SystemLanguage.ChineseTraditional)
        {
            sysLang = SystemLanguage.Chinese;
        }
        if (sysLang == SystemLanguage.Ukrainian || sysLang == SystemLanguage.Belarusian)
        {
            sysLang = SystemLanguage.Russian;
        }
        if (sysLang != SystemLanguage.French && sysLang != SystemLanguage.Japanese && sysLang != SystemLanguage.Russian &&
            sysLang != SystemLanguage.English && sysLang != SystemLanguage.Chinese && sysLang != SystemLanguage.Italian &&
            sysLang != SystemLanguage.German && sysLang != SystemLanguage.Polish && sysLang != SystemLanguage.Portuguese &&
            sysLang != SystemLanguage.Korean && sysLang != SystemLanguage.Indonesian && sysLang != SystemLanguage.Turkish &&
            sysLang != SystemLanguage.Spanish)
        {
            sysLang = SystemLanguage.English;
        }
        CurLang = data.GetEnum("lang", sysLang);
        // Sound, music and notifications default to on when their keys are missing.
        Sound = data.GetBool("sound", true);
        Music = data.GetBool("music", true);
        NotifsOn = data.GetBool("notifs", true);
        Lang.Instance.SetLang(CurLang);
    }

    public override void Save(JSONNode data)
    {
        // The language is stored as its enum name, which GetEnum reads back on the next Load.
        data.Add("lang", CurLang.ToString());
        data.Add("sound", Sound);
        data.Add("music", Music);
        data.Add("notifs", NotifsOn);
    }
}
