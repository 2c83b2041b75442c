/*
 * Static state of the current match-3 game: the level being played, its scores, mana and
 * iteration, shared by screens and the field. SetupGame keeps the source level and plays a copy of
 * it. Restart therefore starts again from the untouched original, and IsPlayerMoved compares move
 * counts between the two. IncTryCount chooses which iteration of the level to play from the
 * player's try count and writes it to Iteration.
 */
using System;
using UnityEngine;

static class GameData
{
    static M3Level _baseLevel = null;

    public static int LevelId = 0;
    public static M3Level Level = null;
    public static int Iteration = 0;
    public static int Scores = 0;
    public static int Mana = 0;
    public static float CurMana = 0;

    public static AE_Match3Result Statistic = null;

    /// <summary>
    /// Set while the player plays the develop-glory event levels, which reward by their own rules.
    /// </summary>
    public static bool InDevelopGlory = false;

    public static DbPers Pers
    {
        get { return DataStorage.Player.CurrentPersParams; }
    }

    /// <summary>
    /// The personage's ability at its current level.
    /// </summary>
    public static DbAbility Ability
    {
        // Level 1 uses index 0. Levels below 1 clamp to the first entry, and levels past the list
        // clamp to the last one.
        get { return Pers.Ability[Mathf.Clamp(DataStorage.Player.CurrentPersLevel - 1, 0, Pers.Ability.Count - 1)]; }
    }

    public static bool IsComplete
    {
        get
        {
            // Tasks that are not valid are ignored, so a level with no valid tasks counts as
            // complete.
            for (int i = 0; i < Level.Tasks.Length; i++)
                if (Level.Tasks[i].IsValid && !Level.Tasks[i].IsComplete)
                    return false;
            return true;
        }
    }

    public static void SetupGame(M3Level level, int iteration, int levelId)
    {
        _baseLevel = level;
        LevelId = levelId;
        Scores = 0;
        Mana = DataStorage.Player.CurPersMana;
        CurMana = DataStorage.Player.CurPersMana;
        Level = _baseLevel.Copy();
        Iteration = iteration;

        // Analytics and statistics are sent only for level ids above 0.
        if(levelId > 0)
        {
            AnalyticsManager.SendLevelStart();
            Statistic = new AE_Match3Result();
        }
    }

    public static void Restart()
    {
        SetupGame(_baseLevel, Iteration, LevelId);
    }

    public static bool IsPlayerMoved
    {
        get { return _baseLevel.Moves > Level.Moves; }
    }

    public static int Stars()
    {
        // With Star1 at 100, Star2 at 200 and Star3 at 300, a score of 250 gives 2 stars.
        if (Scores < Level.Star1)
            return 0;

        if (Scores < Level.Star2)
            return 1;

        if (Scores < Level.Star3)
            return 2;

        return 3;
    }

    public static void IncTryCount()
    {
        // Pads the results so that GetResult at LevelId finds an entry.
        while (DataStorage.Player.Results.Count <= LevelId)
            DataStorage.Player.Results.Add(new MissionResult());

        FacebookUserData data = FacebookData.GetUserInfo(DataStorage.Player.Vid);
        if (data != null)
        {
            data.Progress = DataStorage.Player.Results.Count;
            new SetUserCmd().DoIt();
        }

        MissionResult result = DataStorage.Player.GetResult(LevelId);
        int tryCount = result.TryCount;
        int curIter = 0;

        if (!Level.NewItVer)
        {
            if (Level.Iterations.Count == 0)
                Level.Iterations.Add(new M3Iteration());

            // In this mode each iteration lasts its Duration in tries, and they follow one
            // another. With durations 2 and 3 and 4 tries, the first iteration is passed (4 - 2 =
            // 2) and the loop stops in the second, so curIter is 1.
            int Total = 0;
            for (int i = 0; i < Level.Iterations.Count; i++)
                Total += Level.Iterations[i].Duration;
            if (Total <= 0)
            {
                Total = 1;
                tryCount = 0;
            }

            // The stored count wraps at Total, while the loop below uses the count read before
            // this line.
            result.TryCount = result.TryCount % Total;
            while (tryCount > 0)
            {
                curIter = 0;
                for (int i = 0; i < Level.Iterations.Count; i++)
                {
                    if (tryCount < Level.Iterations[i].Duration)
                    {
                        tryCount = 0;
                        break;
                    }
                    tryCount -= Level.Iterations[i].Duration;
                    curIter++;
                }
            }

            if (curIter >= Level.Iterations.Count)
                curIter = 0;
        }
        else
        {
            ItQueue queue = DataStorage.Player.GetItQueue(LevelId);
            // Once the count passes the end of the queue, it falls back into the last quarter; for
            // a queue of 8 it restarts at 6.
            if (result.TryCount >= queue.Iters.Length)
                result.TryCount = queue.Iters.Length - (queue.Iters.Length / 4);

            curIter = queue.Iters[result.TryCount];
        }

        // The count is incremented after the choice, so the next try reads the next entry.
        result.TryCount++;
        Iteration = curIter;

        Saver.DoSave();
    }

    public static void DecTryCount()
    {
        MissionResult result = DataStorage.Player.GetResult(LevelId);
        result.TryCount--;
        if (result.TryCount < 0)
            result.TryCount = 0;

        Saver.DoSave();
    }
}
