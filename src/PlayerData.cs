/*
 * Serializable player records for stage results, helper levels, shop item counts, per-level
 * iteration arrays and challenge results.
 */
using System;
using System.Collections.Generic;
using utils;

[Serializable]
internal class MissionResult
{
    /// <summary>
    /// A positive value counts the stage toward PlayerProgress in
    /// LoaderContext.UpdatePlayerProgress.
    /// </summary>
    public int BestScores;
    public int TryCount;
    public int Stars;
}

[Serializable]
internal class PersLevel
{
    public int PersId;
    public int Level;
}

[Serializable]
internal class ShopItemsCount
{
    public string ItemId;
    public int Count;
}

[Serializable]
internal class ItQueue
{
    public int LevelId;
    public int[] Iters;
}

[Serializable]
internal class ChallengeResult
{
    public int Id;
    public bool IsOpened;
    public List<MissionResult> Results = new List<MissionResult>();
}
