using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A category of levels in development; the develop-glory reward picks the player's next one from
/// here.
/// </summary>
[Serializable]
class DevLevelsCategory
{
    [Serializable]
    public class Level
    {
        public int LevelId;
        public int Stage;
    }

    public int Id;
    public List<Level> Levels = new List<Level>();

    /// <summary>
    /// Any level of the category; this throws if the list is empty.
    /// </summary>
    public Level GetRandomLevel()
    {
        return Levels[UnityEngine.Random.Range(0, Levels.Count)];
    }
}
