/*
 * Saves the level, stage and boost-rewarded flag to a JSON node under short keys and loads them
 * back with 0, 0 and false as defaults.
 */
using UnityEngine;
using utils;

class PlayerProgress
{
    public int LevelId;
    public int Stage;
    public bool BoostRewarded;

    public void Save(JSONNode data)
    {
        data.Add("level", LevelId);
        data.Add("stage", Stage);
        data.Add("br", BoostRewarded);
    }

    public void Load(JSONNode data)
    {
        LevelId = data.GetInt("level", 0);
        Stage = data.GetInt("stage", 0);
        BoostRewarded = data.GetBool("br", false);
    }
}
