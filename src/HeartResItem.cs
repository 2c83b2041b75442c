/*
 * Shows the player's heart count and timer from DataStorage. Setup fills both when started or
 * shown again, and Update restores due hearts each frame before showing the new count. Nothing
 * runs until DataStorage has loaded.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Heart counter with the time to the next restored heart, or to the end of unlimited hearts while
/// they run. It restores due hearts while it is shown.
/// </summary>
class HeartResItem : ExtMonoBeh
{
    private ScoresText _count;
    private TimerText _timer;
    private GameObject _inf;
    private Transform _pic;

    protected override void OnAwake()
    {
        base.OnAwake();
        _count = GetChild<ScoresText>("txt_count");
        _timer = GetChild<TimerText>("txt_timer");
        var inf = GetChild<Image>("inf");
        // The unlimited marker is optional: without an "inf" child it stays null and UpdateTimer
        // skips it.
        _inf = (inf != null) ? inf.gameObject : null;
        _pic = GetChild<Image>("pic").transform;
    }

    protected override void OnStart()
    {
        base.OnStart();
        Setup();
    }

    private void OnEnable()
    {
        Setup();
    }

    public void Setup()
    {
        if (!DataStorage.IsLoaded)
        {
            return;
        }
        _count.Setup(DataStorage.Player.Hearts);
        UpdateTimer();
    }

    private void Update()
    {
        if (!DataStorage.IsLoaded)
        {
            return;
        }
        // Restores due hearts first, so this frame's count and timer agree.
        DataStorage.Player.CheckHeartsRestore();
        _count.Value = DataStorage.Player.Hearts;
        UpdateTimer();
    }

    private void UpdateTimer()
    {
        var player = DataStorage.Player;
        var inf = player.InfHeartTimer > Helper.TimeStamp;
        if (_inf != null)
        {
            _inf.SetActive(inf);
        }
        if (_timer == null)
        {
            return;
        }
        // With 3 hearts and a startup count of 5, the restore timer shows.
        _timer.Visible = inf || player.Hearts < DataStorage.Contants.StartupHearts;
        if (_timer.Visible)
        {
            // Unlimited hearts come first: their end is counted down instead of the restore.
            _timer.ValueLong = (inf ? player.InfHeartTimer : player.HeartRestoreTimer) - Helper.TimeStamp;
        }
    }

    public Transform GetFlyTransform()
    {
        return _pic;
    }
}
