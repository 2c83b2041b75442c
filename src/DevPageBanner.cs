/*
 * Shows a countdown title until the configured DevPageTimer stamp passes, then a plain title,
 * choosing between them every frame by comparing the stamp with Helper.TimeStamp. It also follows
 * its parent Page, showing itself when the page finishes opening and hiding when the page starts
 * closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

internal class DevPageBanner : ExtMonoBeh
{
    private Text _titleTimer;
    private Text _title;
    private TimerText _timer;

    protected override void OnAwake()
    {
        base.OnAwake();
        _titleTimer = this.GetChild<Text>("txt_title");
        _title = this.GetChild<Text>("txt_title_1");
        _timer = this.GetChild<TimerText>("txt_timer");
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Nothing is toggled or timed until DataStorage is loaded; before that both titles keep
        // their scene state.
        if (DataStorage.IsLoaded)
        {
            // The two comparisons are complementary, so exactly one title is active; at the exact
            // stamp the plain title wins.
            _titleTimer.gameObject.SetActive(DataStorage.Contants.DevPageTimer > (long) Helper.TimeStamp);
            _title.gameObject.SetActive(DataStorage.Contants.DevPageTimer <= (long) Helper.TimeStamp);
            _timer.Setup(DataStorage.Contants.DevPageTimer - Helper.TimeStamp);
        }
        var page = GetComponentInParent<Page>();
        // Without a Page ancestor the banner never subscribes to the page events, so it never
        // shows or hides itself.
        if (page == null) return;
        page.OnFinishOpen += OnPageFinishOpen;
        page.OnStartClose += OnPageStartClose;
    }

    private void Update()
    {
        if (DataStorage.IsLoaded)
        {
            _titleTimer.gameObject.SetActive(DataStorage.Contants.DevPageTimer > (long) Helper.TimeStamp);
            _title.gameObject.SetActive(DataStorage.Contants.DevPageTimer <= (long) Helper.TimeStamp);
            if (_titleTimer.gameObject.activeSelf)
            {
                // Remaining time is recomputed only while the countdown is visible; a stamp of
                // 1000 at time 940 gives 60.
                _timer.ValueLong = DataStorage.Contants.DevPageTimer - Helper.TimeStamp;
            }
        }
    }

    private void OnPageFinishOpen()
    {
        gameObject.SetActive(true);
    }

    private void OnPageStartClose()
    {
        gameObject.SetActive(false);
    }
}
