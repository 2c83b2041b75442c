/*
 * Connection-lost notice: any button retries the data request and steps back one screen, and the
 * black backdrop shows only for the tag "black".
 */
using UnityEngine.UI;

internal class LostConnectionWnd : GuiScreen
{
    private Image _black;

    protected override void OnLoad()
    {
        base.OnLoad();
        _black = GetChild<Image>("black");
    }

    protected override void OnShow()
    {
        base.OnShow();
        _black.gameObject.SetActive(ShowTag == "black");
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        DataLoader.Instance.CallRequest();
        Manager.MoveScreenBack(string.Empty);
    }
}
