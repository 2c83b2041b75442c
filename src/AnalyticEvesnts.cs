/*
 * Defines serializable analytics event payloads: each class passes a fixed event name to its base
 * and fills public fields in its constructor, mostly from the arguments. AE_WithLevelInfo takes a
 * snapshot of the current level or the saved progress when the event is built, so these events
 * record the context at the moment they are created. The purchase events add a place that some
 * subclasses override, and AE_DialogComplete is filled in and sent in one call.
 */
using System;

[Serializable]
internal class AE_Updqate : AE_Install
{
    public AE_Updqate() : base()
    {
        // Runs after the base constructor, so this name replaces the one AE_Install set, while
        // every other field it filled is kept.
        event_name = "update_game";
    }
}

[Serializable]
internal class AE_WithLevelInfo : AnalyticEvent
{
    public int level_version;
    public int level_number;
    public int challenge_number;

    /// <summary>
    /// With a level loaded, its version, id and stage are used; otherwise the version is 0 and the
    /// id and stage come from the player's saved progress, so the level fields are always filled.
    /// </summary>
    public AE_WithLevelInfo(string ename) : base(ename)
    {
        if (GameData.Level != null)
        {
            level_version = GameData.Level.CurrentVersion;
            level_number = GameData.LevelId;
            challenge_number = GameData.Level.Stage;
        }
        else
        {
            level_version = 0;
            level_number = DataStorage.Player.Progress.LevelId;
            challenge_number = DataStorage.Player.Progress.Stage;

        }
    }
}

[Serializable]
internal class AE_BuySomething : AE_WithLevelInfo
{
    public string place;
    public bool discount;
    public int amount;

    public AE_BuySomething(bool isDiscount, int count, string ename):base(ename)
    {
        discount = isDiscount;
        amount = count;

        // The place depends on which screen manager is active when the event is built: "match"
        // inside GameContext, "book" anywhere else.
        if (ScreenManager.CurManager is GameContext)
        {
            place = "match";
        }
        else
        {
            place = "book";
        }
    }
}

[Serializable]
internal class AE_BuyCoins : AE_BuySomething
{
    public AE_BuyCoins(bool isDiscount, int count) : base( isDiscount, count, "buy_coins")
    {

    }
}

[Serializable]
internal class AE_BuyPers : AE_WithLevelInfo
{
    public bool discount;
    public string character;

    public AE_BuyPers(bool isDiscount, DbPers what) : base("buy_character")
    {
        discount = isDiscount;
        character = what.Name;
    }
}

[Serializable]
internal class AE_BuyBonus : AE_BuySomething
{
    public string bonus;

    public AE_BuyBonus(string source, string bonusType, bool isDiscount, int count) : base(isDiscount, count, "buy_bonus")
    {
        // Set after the base constructor, so the caller's source replaces the "match" or "book"
        // value chosen by AE_BuySomething.
        place = source;
        bonus = bonusType;
    }
}

[Serializable]
internal class AE_BuyBooster : AE_BuySomething
{
    public string booster;

    public AE_BuyBooster(string source, string boosterType, bool isDiscount, int count) : base(isDiscount, count, "buy_booster")
    {
        place = source;
        booster = boosterType;
    }
}

[Serializable]
internal class AE_BuyLootbox : AE_WithLevelInfo
{
    public string type;
    public AE_BuyLootbox(string source) : base("buy_lutbox")
    {
        type = source;
    }
}

[Serializable]
internal class AE_GainDailyX2 : AE_WithLevelInfo
{
    public bool watch;
    public string reward;

    public AE_GainDailyX2(bool gain, ResId res) : base("double_reward_in_daily_reward")
    {
        watch = gain;
        // The enum member's name, lowercased.
        reward = res.ToString().ToLower();
    }
}

[Serializable]
internal class AE_GainMatch3X2 : AE_WithLevelInfo
{
    public bool watch;
    public string reward;

    public AE_GainMatch3X2(bool gain, ResId res):base("double_reward_in_level")
    {
        watch = gain;
        reward = res.ToString().ToLower();
    }
}

[Serializable]
internal class AE_GainLooserBonus : AE_WithLevelInfo
{
    public bool watch;
    public string reward;
    public AE_GainLooserBonus(bool gain, string what) : base("additional_bonus_in_level_when_lost")
    {
        watch = gain;
        reward = what;
    }
}

[Serializable]
internal class AE_GainEndMovesBonus : AE_WithLevelInfo
{
    public bool buy;
    public int type;

    public AE_GainEndMovesBonus(bool gain, int what) : base("moves_added")
    {
        buy = gain;
        type = what;
    }
}

[Serializable]
internal class AE_PushNotifications : AnalyticEvent
{
    public string type;

    public AE_PushNotifications(int id) : base("push_notifications")
    {
        // The id is the notification id, which LocalNotifHelper.SendNotif sets to the
        // LocalNotifType value. Hearts maps to "recovery" and Day to "reward"; any other id,
        // including Events and Other, maps to "invitation".
        if (id == (int)LocalNotifType.Hearts)
            type = "recovery";
        else if (id == (int)LocalNotifType.Day)
            type = "reward";
        else
            type = "invitation";
    }
}

[Serializable]
internal class AE_DialogComplete : AnalyticEvent
{
    public string dialog_id;
    public string lang;
    public AE_DialogReplic[] replics;
    
    public AE_DialogComplete() : base("Dialog_complete")
    {

    }

    /// <summary>
    /// tms needs at least one entry per dialog replica, matched by index. Each entry gets the left
    /// replica's key, or the right one when the left is null or empty, plus its time; the dialog id
    /// and current language are set before the base Send.
    /// </summary>
    public void Send(DbDialog dialog, int[] tms)
    {
        replics = new AE_DialogReplic[dialog.Replics.Length];
        for (var i = 0; i < replics.Length; i++)
        {
            // The ref makes the assignments go into the array element itself rather than into a
            // copy.
            ref var it = ref replics[i];
            it.localization_key = string.IsNullOrEmpty(dialog.Replics[i].LeftReplica) ? dialog.Replics[i].RightReplica : dialog.Replics[i].LeftReplica;
            replics[i].time = tms[i];
        }
        dialog_id = dialog.Id;
        lang = Lang.Instance.CurLang.ToString();
        Send();
    }
}
