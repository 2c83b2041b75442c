/*
 * Chest drop tables that roll rewards from LoaderContext.AvailableParts, which
 * LoaderContext.UpdatePlayerProgress must fill first. Rolls use Helper.SyncRand, and grants go
 * through DataStorage.Player.GainReward. DbDropTables keeps all tables and resets their drops on a
 * bad signature.
 */
using System;
using System.Collections.Generic;
using utils;

[Serializable]
internal class DbDrop
{
    public string Resource;
    public int ResourceId;
    public int MinCount;
    public int MaxCount;
    public int Weight;
}

[Serializable]
internal class DbDropTable : DbViewable
{
    public int Id;

    public string ReadableId;

    public List<DbDrop> Drop;
    public int Crystals;
    public int Pers;

    /// <summary>
    /// Without a source the reward is only rolled, not granted: the caller grants it later.
    /// </summary>
    public DbResVal GenerateReward(string source = null)
    {
        var parts = new int[LoaderContext.AvailableParts.Count];
        var summ = 0;
        for (var i = 0; i < LoaderContext.AvailableParts.Count; i++)
        {
            parts[i] = DataStorage.Player.GetFullPartsCount(LoaderContext.AvailableParts[i]);
            summ += parts[i];
        }

        // Each part's weight is summ*1000/parts[i] in integer math, so parts the player owns fewer
        // of are likelier: owned counts 2 and 8 give summ 10, weights 5000 and 1250, and a total
        // of 6250.
        var xx = 0;
        for (int i = 0; i < LoaderContext.AvailableParts.Count; i++)
        {
            xx += summ*1000/parts[i];
        }

        int randomize = Helper.SyncRand(0, xx);
        xx = 0;
        // The same weights are added up in order: with the numbers above, a roll below 5000 picks
        // the first part and one from 5000 to 6249 picks the second.
        for (int i = 0; i < LoaderContext.AvailableParts.Count; i++)
        {
            xx += summ*1000/parts[i];
            if (xx > randomize)
            {
                var reward = new DbResVal(LoaderContext.AvailableParts[i], 1);
                if (source != null)
                    DataStorage.Player.GainReward(reward, source);
                return reward;
            }
        }
        // Always reached when AvailableParts is empty.
        return null;
    }

    public DbResVal GenerateShopReward(string source)
    {
        var ind = Helper.SyncRand(0, LoaderContext.AvailableParts.Count);

        // Shop rewards pick a part with equal odds and take the amount from the first Drop entry's
        // range.
        var reward = new DbResVal(LoaderContext.AvailableParts[ind], Helper.SyncRand(Drop[0].MinCount, Drop[0].MaxCount));
        DataStorage.Player.GainReward(reward, source);
        return reward;
    }
}

[Serializable]
internal class DbDropTables : DbSignature
{
    public List<DbDropTable> DropTables;

    public override void OnBadSignature()
    {
        base.OnBadSignature();
        foreach (var table in DropTables)
        {
            table.Crystals = 1;
            for (int i = 0; i < table.Drop.Count; i++)
            {
                table.Drop[i].MinCount = 0;
                table.Drop[i].MaxCount = 0;
                table.Drop[i].Weight = 1;
            }
        }
    }
}
