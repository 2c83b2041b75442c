/*
 * Serializable mission tables grouped by chapter. SetLevel stores the chosen chapter and mission
 * in static fields that every caller shares. GetMission works out the chapter from a level index
 * by assuming thirty levels per chapter.
 */
using System;
using UnityEngine;

[Serializable]
class DbMission
{
    public int Id;
    public int Stage;
    public int Steps;
    public int DevSteps;
    public int Difficulty;
    public int[] Iters;
    public DbResVal[] RewardZero;
    public DbResVal[] RewardFirst;
    public DbResVal[] Reward;
    public int RewardPers;
    public int PlayPersId;
    public int ChestIdx;
}

[Serializable]
class DbChapter
{
    public int Id;
    public DbMission[] Missions;
}

[Serializable]
class DbMissions
{
    public DbChapter[] Chapters;
    public static DbChapter CurChapter;
    public static DbMission CurMission;

    DbChapter GetChapter(int id)
    {
        for (int i = 0; i < Chapters.Length; i++)
        {
            if (Chapters[i].Id == id) return Chapters[i];
        }
        return null;
    }

    public void SetLevel(M3Level level)
    {
        CurChapter = GetChapter(level.Chapter);
        // With no matching chapter, CurMission keeps whatever value it held before.
        if (CurChapter == null) return;
        for (int i = 0; i < CurChapter.Missions.Length; i++)
        {
            // A stage-0 mission with the level's id is kept as a fallback; a later exact stage
            // match overwrites it and ends the loop.
            if (CurChapter.Missions[i].Id == level.Level && CurChapter.Missions[i].Stage == 0)
                CurMission = CurChapter.Missions[i];
            if (CurChapter.Missions[i].Id == level.Level && CurChapter.Missions[i].Stage == level.Stage) 
            {
                CurMission = CurChapter.Missions[i];
                break;
            }
        }
    }

	public DbMission GetMission(int levelIdx)
	{
		// Thirty levels per chapter: level 30 gives 29/30+1 = chapter 1, and level 31 gives
		// chapter 2.
		var curMap = GetChapter((levelIdx - 1) / 30 + 1);
		for(int i = 0; i < curMap.Missions.Length; i++ ) {
			if(curMap.Missions[i].Id == levelIdx) 
				return curMap.Missions[i];
		}
		return null;
	}
}
