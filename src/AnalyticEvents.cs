/*
 * Builds analytic records as JsonUtility-serialized objects. The base constructor stamps the event
 * name, device id, timestamp, accumulated play time and app version. Each subclass constructor
 * then reads its extra fields from live game state, so values are a snapshot of the moment the
 * event is created. Send turns the public fields into one JSON line and hands it to
 * AnalyticStorage, which queues it for upload. Orientation events share a static last-known
 * orientation, so a change event is dropped when nothing changed. The level result event is built
 * at level start and sent later with Send(bool), which fills in the outcome and task progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using utils;

[Serializable]
class AnalyticEvent
{
    public AnalyticEvent(string name)
    {
        event_name = name;
        device_id = SystemInfo.deviceUniqueIdentifier;
        time = Helper.TimeStamp;
        // play_time is the running total held in the player data, which MenuContext.Update adds to
        // every frame.
        play_time = DataStorage.Player.PlayTime;
        version = Application.version;
    }

    public void Send()
    {
        // A skipped event never reaches the storage queue. Otherwise the object is serialized now,
        // so fields changed after construction but before Send are included.
        if (!Skip)
            AnalyticStorage.Add(JsonUtility.ToJson(this));
    }

    public string event_name;
    public string device_id;
    public uint time;
    public float play_time;
    public string version;

    /// <summary>
    /// Protected, so JsonUtility leaves it out of the payload; subclass constructors set it to
    /// suppress sending.
    /// </summary>
    protected bool Skip;
}

[Serializable]
class AE_Install : AnalyticEvent
{
    public AE_Install()
        : base("install_game")
    {
        // Editor is checked before the mobile flag, so a run inside the editor reports unity even
        // when the build target is mobile.
        if (Application.isEditor)
            platform = "unity";
        else if (Application.isMobilePlatform)
            platform = "android";
        else 
            platform = "unknown";

        lang = Application.systemLanguage.ToString();
    }

    public string platform;
    public string lang;
    public string country;
}

[Serializable]
class AE_StartGame : AnalyticEvent
{
    public AE_StartGame()
        : base("start_game")
    {
        // Width greater than height counts as horizontal, and a square screen counts as vertical.
        // Storing the result primes AE_ChangeOrientation, so the next change event compares
        // against the orientation seen at start.
        screen_orientation = Screen.width > Screen.height ? "horizontal" : "vertical";
        AE_ChangeOrientation.LastOrientation = screen_orientation;
    }

    public string screen_orientation;
}

[Serializable]
class AE_ResumeGame : AnalyticEvent
{

    public AE_ResumeGame()
        : base("resume_game")
    {
        screen_orientation = Screen.width > Screen.height ? "horizontal" : "vertical";
        // Same priming as at game start, so a resume resets the baseline for change detection.
        AE_ChangeOrientation.LastOrientation = screen_orientation;
    }

    public string screen_orientation;
}

[Serializable]
class AE_ChangeOrientation : AnalyticEvent
{
    /// <summary>
    /// Static, so it is shared by all events and not serialized; the start, resume and change
    /// events write it, and only the change event reads it.
    /// </summary>
    public static string LastOrientation;

    public AE_ChangeOrientation()
        : base("change_screen_orientation")
    {
        screen_orientation = (Screen.width > Screen.height ? "horizontal" : "vertical");
        // An unchanged orientation marks the event as skipped, e.g. two horizontal reports in a
        // row send only the first. The stored value is updated either way.
        Skip = (screen_orientation == LastOrientation);
        LastOrientation = screen_orientation;
    }

    public string screen_orientation;
}


[Serializable]
class AE_OpenBook : AnalyticEvent
{
    public AE_OpenBook() 
        : base("open_book")
    {
        // Unlimited hearts are active while their end timestamp is still in the future.
        // lives_amount then holds the remaining minutes rounded up, e.g. 61 seconds left gives (61
        // + 59) / 60 = 2, and exactly 60 gives 1.
        if (DataStorage.Player.InfHeartTimer > Helper.TimeStamp)
        {
            life_type = "unlim";
            lives_amount = (int)((DataStorage.Player.InfHeartTimer - Helper.TimeStamp + 59) / 60);
        }
        else
        {
            life_type = "lim";
            // Otherwise the ordinary heart count is reported.
            lives_amount = DataStorage.Player.Hearts;
        }
        crystals_amount = DataStorage.Player.GetRes(DbResVal.CrystalsId).Count;
        mana_bottles_amount = DataStorage.Player.GetRes("mana_potion").Count;

    }

    public string life_type;
    public int lives_amount;
    public int crystals_amount;
    public int mana_bottles_amount;
}

[Serializable]
class AE_BuyParts : AnalyticEvent
{
    public AE_BuyParts(string what)
        : base("buy_spare_part")
    {
        kind = what;
        // The purchase counts as discounted when a Sale game event exists for this item.
        discount = GameEventsManager.Instance.GetEvent(GameEventType.Sale, what) != null;
    }

    public string kind;
    public bool discount;
}

[Serializable]
class AE_BuyManaPotions : AnalyticEvent
{
    public AE_BuyManaPotions(DbSkuItem what)
        : base("buy_mana_bottles")
    {
        amount = what.Count;
        discount = GameEventsManager.Instance.GetEvent(GameEventType.Sale, what) != null;

        // Place is chosen in order: the match-3 game context, then a screen manager whose back
        // stack holds level_info, and otherwise the store.
        if (ScreenManager.CurManager is GameContext)
            place = "game";
        else if (ScreenManager.CurManager.HaveScreenBack("level_info"))
            place = "before_level";
        else
            place = "store";
    }

    public string place;
    public bool discount;
    public int amount;
}

[Serializable]
class AE_BuyCrystalls : AnalyticEvent
{
    public AE_BuyCrystalls(DbSkuItem what)
        : base("buy_crystals")
    {
        amount = what.Count;
        discount = GameEventsManager.Instance.GetEvent(GameEventType.Sale, what) != null;
    }

    public AE_BuyCrystalls(bool isDiscount, int count)
        : base("buy_crystals")
    {
        amount = count;
        discount = isDiscount;
    }

    public bool discount;
    public int amount;
}

[Serializable]
class AE_BuyHearts : AnalyticEvent
{
    public AE_BuyHearts(DbSkuItem what)
        : base("buy_life")
    {
        // Integer division, so a Count of 150 reports 2, and anything under 60 reports 0.
        amount = what.Count / 60;
        discount = GameEventsManager.Instance.GetEvent(GameEventType.Sale, what) != null;
        type = "unlim";
    }

    /// <summary>
    /// Heart purchase without a SKU, recorded as limited and not discounted.
    /// </summary>
    public AE_BuyHearts(int count)
        : base("buy_life")
    {
        amount = count;
        discount = false;
        type = "lim";
    }

    /// <summary>
    /// kind is "lim", "unlim" or "video"; for "unlim" count is in minutes.
    /// </summary>
    public AE_BuyHearts(string kind, bool isDiscount, int count)
        : base("buy_life")
    {
        amount = count;
        discount = isDiscount;
        type = kind;
    }

    public bool discount;
    public int amount;
    public string type;
}

[Serializable]
class AE_ChooseHelper : AnalyticEvent
{
    public AE_ChooseHelper(DbPers what)
        : base("choose_character")
    {
        character = what.Name;
    }

    public string character;
}

[Serializable]
class AE_UpdateHelper : AnalyticEvent
{
    public AE_UpdateHelper(DbPers what)
        : base("update_character")
    {
        character = what.Name;
        // ability is the character level stored in the player data at the moment of construction.
        ability = DataStorage.Player.GetPersLevel(what);
    }

    public string character;
    public int ability;
}

[Serializable]
class AE_GainPers : AnalyticEvent
{
    public AE_GainPers(DbPers what)
        : base("available_new_character")
    {
        character = what.Name;
    }

    public string character;
}

[Serializable]
class AE_EnterChallenge : AnalyticEvent
{
    public AE_EnterChallenge()
        : base("start_challenge")
    {
        // The challenge level is loaded to find its reward chest. A drop table with a positive
        // Pers makes the challenge report as character, and any other as reward.
        M3Level lvl = M3Level.LoadChallenge(ChallengeContext.ChallengeIdx, 4);
        DbDropTable dt = DataStorage.DropTables[lvl.RewardChest];
        type = dt.Pers > 0 ? "character" : "reward";

        challenge_number = ChallengeContext.ChallengeIdx;
    }

    public string type;
    public int challenge_number;
}

[Serializable]
class AE_LeaveChallenge : AnalyticEvent
{
    public AE_LeaveChallenge()
        : base("finish_challenge")
    {
        M3Level lvl = M3Level.LoadChallenge(ChallengeContext.ChallengeIdx, 4);
        DbDropTable dt = DataStorage.DropTables[lvl.RewardChest];
        // Same classification as on entering, so the start and finish records of one challenge
        // carry the same type.
        type = dt.Pers > 0 ? "character" : "reward";

        challenge_number = ChallengeContext.ChallengeIdx;
    }

    public string type;
    public int challenge_number;
}

[Serializable]
class AE_RateUs : AnalyticEvent
{
    public AE_RateUs(bool rated)
        : base("rate_game")
    {
        after_level = GameData.LevelId;
        rate = rated;
    }

    public int after_level;
    public bool rate;
}

[Serializable]
class AE_GainDaily : AnalyticEvent
{
    public AE_GainDaily()
        : base("took_present")
    {
        day = DataStorage.Player.PlayDay;
    }

    public int day;
}

[Serializable]
class AE_OpenShop : AnalyticEvent
{
    public AE_OpenShop(string kind)
        : base("open_shop")
    {
        this.kind = kind;
    }

    public string kind;
}

/// <summary>
/// One task entry, a type name and a value; it is used both for targets captured at level start and
/// for progress computed at the end.
/// </summary>
[Serializable]
class M3AnalyticTask
{
    public string type;
    public int value;
}

[Serializable]
class AE_Match3Result : AnalyticEvent
{
    public AE_Match3Result()
        : base("level_complete")
    {
        // Both timestamps start equal; Send(bool) overwrites finish_time and the base time.
        start_time = Helper.TimeStamp;
        finish_time = Helper.TimeStamp;

        if (GameData.Level.IsChallenge)
        {
            // Challenge results are indexed by level id, so the count check guards against a level
            // with no stored entry. replay is true only when an earlier best score exists.
            var ch = DataStorage.Player.GetChallegeResult(GameData.Level.ChallengeIdx);
            var stats = ch.Results;
            replay = stats.Count > GameData.LevelId && stats[GameData.LevelId].BestScores > 0;
        }
        else
        {
            // For ordinary levels, a stored best score above zero marks the run as a replay.
            replay = DataStorage.Player.GetResult(GameData.LevelId).BestScores > 0;
        }

        level_number = GameData.LevelId;
        // Difficulty indexes difVals, e.g. difficulty 2 gives 40. Any difficulty past the last
        // index (13) reports 100.
        level_difficulty = GameData.Level.Difficulty < difVals.Length ? difVals[GameData.Level.Difficulty] : 100;
        // -1 marks a level outside a challenge.
        challenge_number = GameData.Level.IsChallenge ? ChallengeContext.ChallengeIdx : -1;
        level_iteration = GameData.Iteration;
        level_version = 6;
        character = DataStorage.Player.CurrentPersParams.Name;
        available_character_ability = DataStorage.Player.CurrentPersLevel;
        start_mana_in_ability = GameData.Mana;
        start_mana_bootles = DataStorage.Player.GetRes("mana_potion").Count;
        moves_in_task = GameData.Level.Moves;

        // Usage counters start at zero in the payload.
        applied_ability_1 = 0;
        applied_ability_2 = 0;
        applied_ability_3 = 0;
        applied_ability_4 = 0;
        moves_made = 0;
        moves_added = 0;
        applied_mana_bottles = 0;

        // Only valid tasks are captured, in the level's task order. Send(bool) relies on that same
        // order to pair entries.
        for (int i = 0; i < GameData.Level.Tasks.Length; i++)
        {
            if (GameData.Level.Tasks[i].IsValid)
            {
                M3AnalyticTask newtask = new M3AnalyticTask();
                newtask.type = GameData.Level.Tasks[i].Type.ToString();
                newtask.value = GameData.Level.Tasks[i].Value;
                task.Add(newtask);
            }
        }
    }

    /// <summary>
    /// Send(bool) is meant for the end of the level, on the event built at its start. It stamps the
    /// outcome and progress, then goes through the base Send, so the Skip check and queuing still
    /// apply.
    /// </summary>
    public void Send(bool win)
    {
        result = win ? "win" : "lose";
        earned_stars = GameData.Stars();

        finish_time = Helper.TimeStamp;
        // The base time is moved to the finish, so the record is timed at the end of the level
        // rather than at construction.
        time = finish_time;
        // j advances only on valid tasks, keeping it aligned with the entries captured at
        // construction.
        int j = 0;

        for (int i = 0; i < GameData.Level.Tasks.Length; i++)
        {
            if (GameData.Level.Tasks[i].IsValid)
            {
                M3AnalyticTask t = new M3AnalyticTask();
                t.type = task[j].type;
                // Progress is the captured value minus the current one, e.g. captured 10 and now 3
                // gives 7.
                t.value = task[j].value - GameData.Level.Tasks[i].Value;
                j++;
                did_task.Add(t);
            }
        }

        Send();
    }

    /// <summary>
    /// Static, so it is not serialized; it maps a difficulty index to the reported difficulty
    /// value.
    /// </summary>
    public static int[] difVals = {0, 10, 40, 50, 55, 60, 65, 70, 75, 80, 85, 90, 95, 99};

    public uint start_time;
    public uint finish_time;
    public string result;
    public bool replay;
    public int earned_stars;
    public int level_number;
    public int level_difficulty;
    public int challenge_number;
    public int level_iteration;
    public int level_version;
    public string character;
    public int available_character_ability;
    public int applied_ability_1;
    public int applied_ability_2;
    public int applied_ability_3;
    public int applied_ability_4;
    public int start_mana_in_ability;
    public int start_mana_bootles;
    public int applied_mana_bottles;
    public int moves_in_task;
    public int moves_made;
    public int moves_added;
    public bool video_mana;
    public bool video_moves;
    /// <summary>
    /// Targets captured at construction; did_task receives the progress in Send(bool).
    /// </summary>
    public List<M3AnalyticTask> task = new List<M3AnalyticTask>();
    public List<M3AnalyticTask> did_task = new List<M3AnalyticTask>();
}
