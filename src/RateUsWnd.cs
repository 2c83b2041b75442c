/*
 * Asks for a store rating. Either answer is reported as an event and returns to the menu.
 */
using UnityEngine;
using UnityEngine.UI;

internal class RateUsWnd : GuiScreen
{
    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if (btn == "btn_rate")
        {
            // Rated is saved first, so later rating prompts in MissionWinWnd are skipped.
            DataStorage.Player.Rated = true;
            Saver.DoSave();
            new AE_RateUs(true).Send();
            // Opens the store page for this application's identifier.
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        }
        else
        {
            new AE_RateUs(false).Send();
        }

        TimersManager.RemoveAll();
        LoaderContext.SwitchScene("menu");
    }
}
