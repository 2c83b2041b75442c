/*
 * Language picker. Each language button writes a Unity SystemLanguage into the stored options. The
 * current option is then applied to the localization system, and the settings screen is refreshed
 * so its labels use the new language.
 */
using UnityEngine;
using UnityEngine.UI;

internal class LangWnd : GuiScreen
{
    private ScrollRect _scroller;

    protected override void OnLoad()
    {
        base.OnLoad();
        _scroller = GetChild<ScrollRect>("scroller");
    }

    protected override void OnShow()
    {
        base.OnShow();
        // The list goes back to the top on every show; 1 is the top in normalized vertical
        // position.
        _scroller.verticalNormalizedPosition = 1;
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        // A button not listed here, such as a close button, changes nothing but still reaches the
        // SetLang and Refresh calls below with the unchanged language.
        switch (btn)
        {
            case "btn_ru":
                DataStorage.Options.CurLang = SystemLanguage.Russian;
                break;
            case "btn_en":
                DataStorage.Options.CurLang = SystemLanguage.English;
                break;
            case "btn_it":
                DataStorage.Options.CurLang = SystemLanguage.Italian;
                break;
            case "btn_fr":
                DataStorage.Options.CurLang = SystemLanguage.French;
                break;
            case "btn_jp":
                DataStorage.Options.CurLang = SystemLanguage.Japanese;
                break;
            case "btn_cn":
                DataStorage.Options.CurLang = SystemLanguage.Chinese;
                break;
            case "btn_pl":
                DataStorage.Options.CurLang = SystemLanguage.Polish;
                break;
            case "btn_pt":
                DataStorage.Options.CurLang = SystemLanguage.Portuguese;
                break;
            case "btn_ko":
                DataStorage.Options.CurLang = SystemLanguage.Korean;
                break;
            case "btn_tr":
                DataStorage.Options.CurLang = SystemLanguage.Turkish;
                break;
            case "btn_id":
                DataStorage.Options.CurLang = SystemLanguage.Indonesian;
                break;
            case "btn_es":
                DataStorage.Options.CurLang = SystemLanguage.Spanish;
                break;
            case "btn_de":
                DataStorage.Options.CurLang = SystemLanguage.German;
                break;
        }

        // One call after the switch covers every case, reading the value back from the options.
        Lang.Instance.SetLang(DataStorage.Options.CurLang);

        // The settings screen is refreshed before base handling runs for the button.
        Manager.GetScreen<SettingsWnd>().Refresh();
        base.OnBtnClick(btn, action);
    }
}
