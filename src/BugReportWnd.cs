/*
 * Builds a support email when the "btn_report" button is clicked and hands it to the platform as a
 * mailto link. The body carries the game version, device identifier, player progress, device
 * model, language, OS, orientation and memory size. Any other button goes to the base screen
 * handling.
 */
using System;
using UnityEngine;

internal class BugReportWnd : GuiScreen
{
    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if (btn == "btn_report")
        {
            var message = "Game: " + (CurrentBundleVersion.Version);
            message += "\nDeviceId: " + (SystemInfo.deviceUniqueIdentifier);
            message += "\nProgress=" + DataStorage.Player.Progress.LevelId + "." + DataStorage.Player.Progress.Stage;
            message += "\nDevice: " + (SystemInfo.deviceModel);
            message += "\nLang: " + (Lang.Instance.CurLang);
            message += "\nOS: " + (SystemInfo.operatingSystem);
            // Orientation comes from the current screen size; a square screen counts as portrait
            // because only a width strictly greater than the height yields landscape.
            message += Screen.width > Screen.height ? "\nOrient: Landscape" : "\nOrient: Portrait";
            message += "\nMemory: " + (SystemInfo.systemMemorySize);
            Application.OpenURL("mailto:support@studio.example?subject=MagicBookBugReport&body=" + Uri.EscapeDataString("...\n\n\n________________________________\n" + message));
            return;
        }
        base.OnBtnClick(btn, action);
    }
}
