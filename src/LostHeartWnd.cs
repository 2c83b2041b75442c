/*
 * Level-failed screen that closes itself after a timer or on any click. On the "restart" tag it
 * replays the level, paying a heart unless an infinite-hearts period is running. Otherwise it
 * leaves for the challenge or menu scene.
 */
using UnityEngine;

internal class LostHeartWnd : GuiScreen
{
    [SerializeField] private float _autoCloseTimer = 3;
    private bool _closed;

    protected override void OnShow()
    {
        base.OnShow();
        _closed = false;
        new TweenWait(_autoCloseTimer, Close).DoAlive();
        // Board input stays off while this screen is up.
        GameWnd.Field.DisableTouches();
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        Close();
    }

    /// <summary>
    /// May be called twice, once from the timer and once from a click; only the first call that
    /// leaves the window acts.
    /// </summary>
    private void Close()
    {
        if (_closed)
            return;
        if (ShowTag == "restart")
        {
            // Infinite hearts are active while their timer is later than now, and only then is the
            // heart payment skipped.
            if (DataStorage.Player.InfHeartTimer <= Helper.TimeStamp)
            {
                DataStorage.Player.CheckHeartsRestore();
                if (DataStorage.Player.Hearts == 0)
                {
                    // With no hearts left, the player goes to the out-of-hearts screen instead of
                    // restarting.
                    SwitchScreen("null_hearts lost");
                    return;
                }

                DataStorage.Player.PayHeart();
            }

            _closed = true;
            GameData.IncTryCount();
            GameData.Restart();
            LoaderContext.SwitchScene("game");
        }
        else
        {
            _closed = true;
            LoaderContext.SwitchScene(GameData.Level.IsChallenge ? "challenge" : "menu");
        }
    }
}
