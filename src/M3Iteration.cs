/*
 * Holds the spawn settings for one iteration of a level: six color chances that sum to 10000,
 * special spawn slots, and a boss carried as JSON. RecalcChances rebalances the other colors after
 * one color's chance has been edited.
 */
using UnityEngine;

[System.Serializable]
class M3Iteration
{
    public const int SpecialCount = 6;

    public int Duration;

    public int[] Chance = new int[6];

    public int[] SpecialChance = new int[SpecialCount];
    public M3Chip[] SpecialChip = new M3Chip[SpecialCount];
    public int[] SpecialLimit = new int[SpecialCount];

    public string BossJson;

    [System.NonSerialized]
    public M3Boss Boss;

    public M3Iteration()
    {
        int sum = 0;
        for (int i = 0; i < Chance.Length; i++)
        {
            Chance[i] = 1667;
            sum += Chance[i];
        }
        // Six times 1667 is 10002, so Chance[0] ends at 1665 and the total is exactly 10000.
        Chance[0] += 10000 - sum;

        Duration = 1;
    }

    public void RecalcChances(int color)
    {
        int sum = 0;
        for (int i = 0; i < Chance.Length; i++)
        {
            if (Chance[i] >= 0) sum += Chance[i];
        }
        // Negative entries are left out of the sum and are never adjusted. For example, with the
        // defaults and color 2 set to 3000, the sum is 11333 and delta is -1333.
        int delta = 10000 - sum;
        if (delta == 0) return;

        int count = 0;
        for (int i = 0; i < Chance.Length; i++)
        {
            if (i != color)
            {
                // When shrinking, entries already at 0 have nothing to give, so they are not
                // counted. In the example, count is 5 and fill is round(-266.6) = -267.
                if ((delta > 0 && Chance[i] >= 0) || (delta <= 0 && Chance[i] > 0)) count++;
            }
        }
        if (count > 0)
        {
            int fill = Mathf.RoundToInt(delta * 1f / count);
            bool needRecalc = false;
            for (int i = 0; i < Chance.Length; i++)
            {
                if (Chance[i] >= 0 && i != color)
                {
                    Chance[i] += fill;
                    if (Chance[i] < 0)
                    {
                        Chance[i] = 0;
                        needRecalc = true;
                    }
                }
            }

            // Entries clamped to 0 leave part of the deficit unspread, so a second pass spreads it
            // over the others.
            if (needRecalc) RecalcChances(color);

            sum = 0;

            for (int i = 0; i < Chance.Length; i++)
            {
                if(Chance[i] > 0) sum += Chance[i];
            }

            // The rounding remainder goes to the first eligible entry. In the example, the sum is
            // 9998, so Chance[0] gains 2.
            for (int i = 0; i < Chance.Length; i++)
            {
                if(i != color && Chance[i] >= 0)
                {
                    Chance[i] += 10000 - sum;
                    if (Chance[i] < 0) Chance[i] = 0;
                    break;
                }
            }
        }
    }
};
