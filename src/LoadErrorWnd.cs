/*
 * Screen for a failed load that offers exit, a mail draft with diagnostic text, or a retry. Once
 * the mail has been opened, OnShow shows the exit buttons instead of the mail buttons.
 */
using System;
using UnityEngine;

class LoadErrorWnd : GuiScreen
{
  [SerializeField]
  private ExtMonoBeh[] _mailButtons;
  [SerializeField]
  private ExtMonoBeh[] _exitButtons;

  /// <summary>
  /// Set when the mail client is opened and never cleared here, so the exit buttons stay shown
  /// afterwards.
  /// </summary>
  private bool _isMailSended;

  protected override void OnShow()
  {
    base.OnShow();
    for (int i = 0; i < _mailButtons.Length; i++)
      if (_mailButtons[i] != null)
        _mailButtons[i].Visible = !_isMailSended;
    for (int i = 0; i < _exitButtons.Length; i++)
      if (_exitButtons[i] != null)
        _exitButtons[i].Visible = _isMailSended;
  }

  protected override void OnBtnClick(string btn, ClickAction action)
  {
    if (btn == "btn_exit")
    {
      Helper.Quit();
    }
    else if (btn == "btn_message")
    {
      // The body lists game version, device id, progress as level.stage, model, language, OS,
      // orientation, memory and the last request error.
      string text = "Game: " + CurrentBundleVersion.Version;
      text += "\nDeviceId: " + SystemInfo.deviceUniqueIdentifier;
      text += "\nProgress=" + DataStorage.Player.Progress.LevelId + "." + DataStorage.Player.Progress.Stage;
      text += "\nDevice: " + SystemInfo.deviceModel;
      text += "\nLang: " + Lang.Instance.CurLang;
      text += "\nOS: " + SystemInfo.operatingSystem;
      text += Screen.width > Screen.height ? "\nOrient: Landscape" : "\nOrient: Portrait";
      text += "\nMemory: " + SystemInfo.systemMemorySize;
      text += "\nRequestError: " + DataLoader.Instance.RequestError;

      Application.OpenURL("mailto:support@studio.example?subject=MagicBookLoadError&body=...\n\n\n________________________________\n" + text);

      _isMailSended = true;
      // Called again to refresh button visibility before switching to the sent notice.
      OnShow();
      SwitchScreen("email_sent");
    }
    else if (btn == "btn_again")
    {
      // Reissues the data request, then backs out of this screen.
      DataLoader.Instance.CallRequest();
      DelayedMoveBack(null);
    }
  }
}
