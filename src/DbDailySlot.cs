/*
 * Serializable daily-reward slot; IsLocked returns true as soon as any listed reward's player
 * resource is locked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class DbDailySlot
{
    public List<DbDailyItem> Rewards;

    public bool IsLocked()
    {
        for (int i = 0; i < Rewards.Count; i++)
        {
            if (DataStorage.Player.GetRes(Rewards[i].Reward.Id).Locked)
                return true;
        }
        return false;
    }
}
