/*
 * A static analytics facade that reports screen visits, level progress, crystal income and
 * spending, and shop purchases to three services. Each event goes to Unity Analytics, and also to
 * Facebook app events, but only outside the editor once the Facebook SDK is initialized. Level
 * start, win, complete and fail also post a GameAnalytics progression event. Init must run first,
 * because the level methods check Enabled, which needs Init plus a mobile platform. SetScreen, the
 * currency methods and the shop method skip that check. Most payloads carry Time, PlayTime and a
 * constant Ver of 1 alongside their event fields.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using GameAnalyticsSDK;

internal static class AnalyticsManager
{
    /// <summary>
    /// Set only by Init and never cleared, so once Init has run, Enabled depends only on the
    /// platform.
    /// </summary>
    private static bool _inited;

    /// <summary>
    /// Tags later Unity Analytics events with this user id and unlocks the level events behind
    /// Enabled.
    /// </summary>
    public static void Init(string userId)
    {
        Analytics.SetUserId(userId);
        _inited = true;
    }

    /// <summary>
    /// True only after Init and only on a mobile platform, so editor and desktop runs send no level
    /// events.
    /// </summary>
    public static bool Enabled
    {
        get { return _inited && Application.isMobilePlatform; }
    }

    /// <summary>
    /// Skips silently until DataStorage is loaded, because the payload reads creation time and play
    /// time from the stored player.
    /// </summary>
    public static void SetScreen(string screenName, string tag, int param)
    {
        if (!DataStorage.IsLoaded)
            return;

        // Time is seconds or ticks since the player record was created, in whatever unit
        // Helper.TimeStamp uses; for example CreateTime 1000 and TimeStamp 4600 give 3600.
        AnalyticsEvent.ScreenVisit(screenName, new Dictionary<string, object>
        {
            {"Tag", tag},
            {"Param", param},
            {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
            {"PlayTime", DataStorage.Player.PlayTime},
            {"Ver", 1}
        });

        // The same guard appears in every method, so editor sessions never reach Facebook, and
        // calls made before FB init are dropped rather than queued.
        if (!Application.isEditor && FB.IsInitialized)
        {
            FB.LogAppEvent(screenName, null, new Dictionary<string, object>
            {
                {"Tag", tag},
                {"Param", param},
                {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
                {"PlayTime", DataStorage.Player.PlayTime},
                {"Ver", 1}
            });
        }
    }

    /// <summary>
    /// Reads the current level from GameData, so it must be called after GameData has been set up
    /// for the level being played.
    /// </summary>
    public static void SendLevelStart()
    {
        if (!Enabled)
            return;

        int levelNumber = GameData.LevelId;
        AnalyticsEvent.LevelStart(levelNumber, new Dictionary<string, object>
        {
            {"Level", GameData.LevelId},
            {"Iteration", GameData.Iteration},
            {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
            {"PlayTime", DataStorage.Player.PlayTime},
            {"Ver", 1}
        });

        if (!Application.isEditor && FB.IsInitialized)
        {
            FB.LogAppEvent("LevelStart", null, new Dictionary<string, object>
            {
                {"Level", GameData.LevelId},
                {"Iteration", GameData.Iteration},
                {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
                {"PlayTime", DataStorage.Player.PlayTime},
                {"Ver", 1}
            });
        }

        // Challenge levels are grouped per challenge and chapter levels under one "chapters"
        // bucket; for example ChallengeIdx 2 and LevelId 4 give "challenge2" / "level4", while a
        // chapter level 4 gives "chapters" / "level4".
        if (GameData.Level.IsChallenge)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "challenge" + GameData.Level.ChallengeIdx,
                "level" + GameData.LevelId, string.Empty, GameData.Scores);
        }
        else
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "chapters", "level" + GameData.LevelId,
                string.Empty, GameData.Scores);
        }
    }

    /// <summary>
    /// Reports the win as the custom event "LevelEnd", not as a standard AnalyticsEvent, yet still
    /// posts a GameAnalytics Complete progression, the same status SendLevelComplete uses.
    /// </summary>
    public static void SendLevelWin(int moves)
    {
        if (!Enabled)
            return;

        // Reads the stored result for the current level to report its try count, so the player's
        // result list must already hold an entry for GameData.LevelId.
        MissionResult result = DataStorage.Player.GetResult(GameData.LevelId);
        Analytics.CustomEvent("LevelEnd", new Dictionary<string, object>
        {
            {"Level", GameData.LevelId},
            {"Iteration", GameData.Iteration},
            {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
            {"Score", GameData.Scores},
            {"Tries", result.TryCount},
            {"Moves", moves},
            {"PlayTime", DataStorage.Player.PlayTime},
            {"Ver", 1}
        });

        if (!Application.isEditor && FB.IsInitialized)
        {
            FB.LogAppEvent("LevelEnd", null, new Dictionary<string, object>
            {
                {"Level", GameData.LevelId},
                {"Iteration", GameData.Iteration},
                {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
                {"Score", GameData.Scores},
                {"Tries", result.TryCount},
                {"Moves", moves},
                {"PlayTime", DataStorage.Player.PlayTime},
                {"Ver", 1}
            });
        }

        if (GameData.Level.IsChallenge)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "challenge" + GameData.Level.ChallengeIdx,
                "level" + GameData.LevelId, string.Empty, GameData.Scores);
        }
        else
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "chapters", "level" + GameData.LevelId,
                string.Empty, GameData.Scores);
        }
    }

    /// <summary>
    /// Same payload as SendLevelWin, but sent through the standard LevelComplete event and the
    /// Facebook event "LevelComplete".
    /// </summary>
    public static void SendLevelComplete(int moves)
    {
        if (!Enabled)
            return;

        MissionResult result = DataStorage.Player.GetResult(GameData.LevelId);
        int levelNumber = GameData.LevelId;
        AnalyticsEvent.LevelComplete(levelNumber, new Dictionary<string, object>
        {
            {"Level", GameData.LevelId},
            {"Iteration", GameData.Iteration},
            {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
            {"Score", GameData.Scores},
            {"Tries", result.TryCount},
            {"Moves", moves},
            {"PlayTime", DataStorage.Player.PlayTime},
            {"Ver", 1}
        });

        if (!Application.isEditor && FB.IsInitialized)
        {
            FB.LogAppEvent("LevelComplete", null, new Dictionary<string, object>
            {
                {"Level", GameData.LevelId},
                {"Iteration", GameData.Iteration},
                {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
                {"Score", GameData.Scores},
                {"Tries", result.TryCount},
                {"Moves", moves},
                {"PlayTime", DataStorage.Player.PlayTime},
                {"Ver", 1}
            });
        }

        if (GameData.Level.IsChallenge)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete,
                "challenge" + GameData.Level.ChallengeIdx, "level" + GameData.LevelId, string.Empty, GameData.Scores);
        }
        else
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "chapters",
                "level" + GameData.LevelId, string.Empty, GameData.Scores);
        }
    }

    /// <summary>
    /// Carries no score or move fields, but the GameAnalytics fail event still passes the current
    /// GameData.Scores.
    /// </summary>
    public static void SendLevelFail()
    {
        if (!Enabled)
            return;

        int levelNumber = GameData.LevelId;
        AnalyticsEvent.LevelFail(levelNumber, new Dictionary<string, object>
        {
            {"Level", GameData.LevelId},
            {"Iteration", GameData.Iteration},
            {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
            {"PlayTime", DataStorage.Player.PlayTime},
            {"Ver", 1}
        });

        if (!Application.isEditor && FB.IsInitialized)
        {
            FB.LogAppEvent("LevelFail", null, new Dictionary<string, object>
            {
                {"Level", GameData.LevelId},
                {"Iteration", GameData.Iteration},
                {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
                {"PlayTime", DataStorage.Player.PlayTime},
                {"Ver", 1}
            });
        }

        if (GameData.Level.IsChallenge)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "challenge" + GameData.Level.ChallengeIdx,
                "level" + GameData.LevelId, string.Empty, GameData.Scores);
        }
        else
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "chapters", "level" + GameData.LevelId,
                string.Empty, GameData.Scores);
        }
    }

    /// <summary>
    /// Records crystals earned twice in Unity Analytics, as a custom EarnVirtualCurrency event and
    /// as a standard premium ItemAcquired, with source used both as a field and as the transaction
    /// context.
    /// </summary>
    public static void SendGainReal(int count, string source)
    {
        Analytics.CustomEvent("EarnVirtualCurrency", new Dictionary<string, object>
        {
            {"VirtualCurrencyName", "crystal"},
            {"Value", count},
            {"Source", source},
            {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
            {"PlayTime", DataStorage.Player.PlayTime},
            {"Ver", 1}
        });

        AnalyticsEvent.ItemAcquired(AcquisitionType.Premium, source, count, "crystal", null, null, null, null);

        if (!Application.isEditor && FB.IsInitialized)
        {
            FB.LogAppEvent("EarnVirtualCurrency", null, new Dictionary<string, object>
            {
                {"VirtualCurrencyName", "crystal"},
                {"Value", count},
                {"Source", source},
                {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
                {"PlayTime", DataStorage.Player.PlayTime},
                {"Ver", 1}
            });
        }
    }

    /// <summary>
    /// Mirror of SendGainReal for spending: a custom SpendVirtualCurrency event plus a standard
    /// premium ItemSpent for "crystal".
    /// </summary>
    public static void SendPayReal(int count, string source)
    {
        Analytics.CustomEvent("SpendVirtualCurrency", new Dictionary<string, object>
        {
            {"VirtualCurrencyName", "crystal"},
            {"Value", count},
            {"Source", source},
            {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
            {"PlayTime", DataStorage.Player.PlayTime},
            {"Ver", 1}
        });

        AnalyticsEvent.ItemSpent(AcquisitionType.Premium, source, count, "crystal", null, null, null, null);

        if (!Application.isEditor && FB.IsInitialized)
        {
            FB.LogAppEvent("SpendVirtualCurrency", null, new Dictionary<string, object>
            {
                {"VirtualCurrencyName", "crystal"},
                {"Value", count},
                {"Source", source},
                {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
                {"PlayTime", DataStorage.Player.PlayTime},
                {"Ver", 1}
            });
        }
    }

    /// <summary>
    /// Reports the player's A/B difficulty group.
    /// </summary>
    [System.Obsolete]
    public static void SendAB_Difficulty()
    {
        // Like the currency methods, this has no Enabled check, so it sends from any platform once
        // called.
        Analytics.CustomEvent("AB_Difficulty", new Dictionary<string, object>
        {
            {"Difficulty", DataStorage.Player.AB_Difficulty},
            {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
            {"PlayTime", DataStorage.Player.PlayTime},
            {"Ver", 1}
        });

        if (!Application.isEditor && FB.IsInitialized)
        {
            FB.LogAppEvent("AB_Difficulty", null, new Dictionary<string, object>
            {
                {"Difficulty", DataStorage.Player.AB_Difficulty},
                {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
                {"PlayTime", DataStorage.Player.PlayTime},
                {"Ver", 1}
            });
        }
    }

    /// <summary>
    /// Sends the readable resource id of a shop purchase; ShopPartsWnd calls it after a successful
    /// crystal payment.
    /// </summary>
    public static void SendShopBuy(string itemId)
    {
        Analytics.CustomEvent("MagicShopBuy", new Dictionary<string, object>
        {
            {"Item", itemId},
            {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
            {"PlayTime", DataStorage.Player.PlayTime},
            {"Ver", 1}
        });

        if (!Application.isEditor && FB.IsInitialized)
        {
            FB.LogAppEvent("MagicShopBuy", null, new Dictionary<string, object>
            {
                {"Item", itemId},
                {"Time", Helper.TimeStamp - DataStorage.Player.CreateTime},
                {"PlayTime", DataStorage.Player.PlayTime},
                {"Ver", 1}
            });
        }
    }
}
