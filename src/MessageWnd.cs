/*
 * Message box: the show tag is a localization key for the text, and the show parameter is a bit
 * mask of buttons. For example, 5 shows Yes and Ok and hides No. Ok closes with a delayed move
 * back, and other buttons go to the base handler.
 */
using UnityEngine.UI;

internal class MessageWnd : GuiScreen
{
    public const int Yes = 1;
    public const int No = 2;
    public const int Ok = 4;

    private Text _msg;
    private Animatroller _btnYes;
    private Animatroller _btnNo;
    private Animatroller _btnOk;

    protected override void OnLoad()
    {
        base.OnLoad();
        _msg = GetChild<Text>("txt_desc");
        _btnYes = GetChild<Animatroller>("btn_yes");
        _btnNo = GetChild<Animatroller>("btn_no");
        _btnOk = GetChild<Animatroller>("btn_ok");
    }

    protected override void OnShow()
    {
        base.OnShow();
        _msg.text = Lang.Get(ShowTag);
        _btnYes.Visible = (ShowParam & Yes) != 0;
        _btnNo.Visible = (ShowParam & No) != 0;
        _btnOk.Visible = (ShowParam & Ok) != 0;
    }

    /// <summary>
    /// Shows the text as given, without localization.
    /// </summary>
    public void SetText(string text)
    {
        _msg.text = text;
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if (btn == "btn_ok")
        {
            DelayedMoveBack();
        }
        else base.OnBtnClick(btn, action);
    }
}
