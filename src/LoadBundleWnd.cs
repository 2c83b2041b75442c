/*
 * Download progress bar that works by stretching the bar's width. The full width is read once at
 * load, reset to zero on each show and scaled by SetProgress, so 0.25 of 400 units gives 100.
 */
using UnityEngine;
using UnityEngine.UI;

internal class LoadBundleWnd : GuiScreen
{
    private RectTransform _progress;

    private Image _black;
    private float _with;

    protected override void OnLoad()
    {
        base.OnLoad();
        _progress = GetChild<Image>("pr_download").rectTransform;
        _with = _progress.sizeDelta.x;
        _black = GetChild<Image>("black");
    }

    protected override void OnShow()
    {
        base.OnShow();
        _progress.sizeDelta = new Vector2(0, _progress.sizeDelta.y);
        // The black backdrop appears only for the tag "black".
        _black.gameObject.SetActive(ShowTag == "black");
    }

    public void SetProgress(float val)
    {
        _progress.sizeDelta = new Vector2(_with * val, _progress.sizeDelta.y);
    }
}
