/*
 * Level data for the match-3 board: per-cell arrays of cells, chips and cover ownership, spawn
 * iterations, tasks and star thresholds, all stored as JSON through JsonUtility. The loaders read
 * text through ResStorage. DoLoad then fills missing arrays, upgrades older Ver values step by
 * step to 3, and ends with JobAfterLoad, which rebuilds covers and bosses from their JSON strings.
 * Saving runs only in the editor and first calls JobBeforeSave to flatten those objects back into
 * strings, so the two must stay paired. The Get...Sum methods scan the board to feed task goals
 * and spawn limits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

[Serializable]
class M3Level : ISumHealthGetter
{
    /// <summary>
    /// Written to Ver for new levels. DoLoad's upgrade steps also end at 3.
    /// </summary>
    private const int Version = 3;

    public M3Cell[] Cells;
    public M3Chip[] Chips;
    /// <summary>
    /// For each cell, the index of the anchor cell of the cover over it, or -1 when uncovered. The
    /// anchor is the top-left cell, because covers extend toward larger x and y.
    /// </summary>
    public int[] Hidden;

    public List<M3Iteration> Iterations = new List<M3Iteration>();

    public M3Task[] Tasks;

    public int Moves;
    public int Star1;
    public int Star2;
    public int Star3;
    public string TaskDesc;
    public int Difficulty;
    public int Ver;

    public bool IsTutorial;

    public int RewardChest;

    public bool NewItVer;

    public int ChallengeIdx;

    /// <summary>
    /// ShelfsVert is sized by field height and ShelfsHor by field width.
    /// </summary>
    public int[] ShelfsVert;
    public int[] ShelfsHor;

    /// <summary>
    /// Chapter id from 1 and level id from 1 over all chapters, as the missions table numbers them;
    /// Stage 0 is the base stage of the level.
    /// </summary>
    public int Chapter;
    public int Level;
    public int Stage;
    /// <summary>
    /// Version of the level's content, reported with analytics; Ver is the file format.
    /// </summary>
    public int CurrentVersion;
    /// <summary>
    /// Editor note; the buffer panel names a slot by it.
    /// </summary>
    public string Tips;
    /// <summary>
    /// Goals of the zones on the board, checked like Tasks.
    /// </summary>
    public M3Task[] ZoneTasks = new M3Task[0];

    /// <summary>
    /// Defaults: every chip Random, every cell Simple, no covers, three empty tasks, 100 moves and
    /// one default iteration.
    /// </summary>
    public M3Level()
    {
        Cells = new M3Cell[M3Field.Size];
        Chips = new M3Chip[M3Field.Size];
        Hidden = new int[M3Field.Size];
        for (int i = 0; i < Chips.Length; i++)
        {
            M3Chip chip = new M3Chip();
            chip.Type = M3ChipType.Random;
            Chips[i] = chip;

            M3Cell cell = new M3Cell();
            cell.Type = M3CellType.Simple;
            Cells[i] = cell;

            Hidden[i] = -1;
        }
        Tasks = new M3Task[3];
        for (int i = 0; i < Tasks.Length; i++)
        {
            Tasks[i] = new M3Task();
        }
        Moves = 100;
        Star1 = 10;
        Star2 = 20;
        Star3 = 30;

        Iterations.Add(new M3Iteration());

        RewardChest = 1;

        ShelfsVert = new int[M3Field.Height];
        ShelfsHor = new int[M3Field.Width];
        ChallengeIdx = -1;

        Ver = Version;
    }

    public static string Path()
    {
        return Application.dataPath + "/Resources/levels/";
    }

    public static string PathChallenges()
    {
        return Application.dataPath + "/Resources/challenges/";
    }

    public void Save(int chapter, int level)
    {
        // Outside the editor this returns without writing; the file goes under
        // Application.dataPath/Resources.
        if (!Application.isEditor) return;

        JobBeforeSave();

        byte[] info = new UTF8Encoding(true).GetBytes(JsonUtility.ToJson(this));
        string path = Path() + chapter + "/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        // File.Create replaces any existing file. For example, chapter 2 and level 5 write
        // levels/2/5.json.
        using (FileStream fs = File.Create(path + level + ".json"))
        {
            fs.Write(info, 0, info.Length);
            fs.Flush();
            fs.Close();
        }
    }

    /// <summary>
    /// Same as Save, but writes under the challenges folder.
    /// </summary>
    public void SaveChallenge(int challenge, int level)
    {
        if (!Application.isEditor) return;

        JobBeforeSave();

        byte[] info = new UTF8Encoding(true).GetBytes(JsonUtility.ToJson(this));
        string path = PathChallenges() + challenge + "/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        using (FileStream fs = File.Create(path + level + ".json"))
        {
            fs.Write(info, 0, info.Length);
            fs.Flush();
            fs.Close();
        }
    }

    /// <summary>
    /// JsonUtility does not serialize properties, so the loaders set this and Copy carries it over
    /// by hand.
    /// </summary>
    public bool IsChallenge
    {
        get; private set;
    }

    public static M3Level Load(int chapter, int level)
    {
        string path = "levels/" + chapter + "/";

        // Resource path without extension, matching the folder and file name Save writes.
        M3Level lvl = JsonUtility.FromJson<M3Level>(ResStorage.GetText(path + level));
        DoLoad(lvl);
        lvl.IsChallenge = false;
        // Arguments are zero-based and the stored ids start at 1, counting 30 levels per chapter.
        // For example, chapter 1 and level 4 give Chapter 2 and Level 1*30+4+1 = 35.
        lvl.Chapter = chapter + 1;
        lvl.Level = chapter * 30 + level + 1;

        return lvl;
    }

    /// <summary>
    /// One of the editor's scratch slots, kept beside the chapters.
    /// </summary>
    public static M3Level LoadBuffer(int idx)
    {
        M3Level lvl = JsonUtility.FromJson<M3Level>(ResStorage.GetText("levels/buffer/" + idx));
        DoLoad(lvl);
        return lvl;
    }

    public static M3Level LoadChallenge(int challenge, int level)
    {
        string path = "challenges/" + challenge + "/";

        M3Level lvl = JsonUtility.FromJson<M3Level>(ResStorage.GetText(path + level));
        DoLoad(lvl);
        // Chapter and Level are left as they were stored in the JSON.
        lvl.IsChallenge = true;
        return lvl;
    }

    /// <summary>
    /// Upgrades run in order and each runs once. A Ver 0 file converts crystals (Ver 1), then gets
    /// new shelves (Ver 2), then gets ChallengeIdx -1 (Ver 3).
    /// </summary>
    static void DoLoad(M3Level lvl)
    {
        if (lvl.Cells == null)
        {
            lvl.Cells = new M3Cell[M3Field.Size];
            for (int i = 0; i < lvl.Cells.Length; i++)
            {
                M3Cell cell = new M3Cell();
                cell.Type = M3CellType.Simple;
                lvl.Cells[i] = cell;
            }
        }

        if (lvl.Tasks == null)
        {
            lvl.Tasks = new M3Task[3];
            for (int i = 0; i < lvl.Tasks.Length; i++)
            {
                lvl.Tasks[i] = new M3Task();
            }
        }

        if (lvl.Ver == 0)//convert random crystlas
        {
            lvl.ConvertRandomCrystals();
        }

        // A RewardChest of 0 is read as 1.
        if (lvl.RewardChest == 0) lvl.RewardChest = 1;

        if (lvl.Ver < 2)
        {
            lvl.Ver = 2;

            // Files older than Ver 2 get fresh zeroed shelf arrays.
            lvl.ShelfsVert = new int[M3Field.Height];
            lvl.ShelfsHor = new int[M3Field.Width];
        }

        if (lvl.Ver < 3)
        {
            lvl.ChallengeIdx = -1;

            lvl.Ver = 3;
        }

        lvl.JobAfterLoad();
    }

    /// <summary>
    /// Indexes Cells by the Chips loop, so both arrays must have the same length. Only the
    /// Cells[].Hidden objects are rebuilt; the Hidden ownership array is restored directly from the
    /// JSON.
    /// </summary>
    public void JobAfterLoad()
    {
        for (int i = 0; i < Chips.Length; i++)
        {
            if (!String.IsNullOrEmpty(Cells[i].HiddenJson))
            {
                Cells[i].Hidden = JsonUtility.FromJson<M3Hidden>(Cells[i].HiddenJson);
            }
        }
        for (int i = 0; i < Iterations.Count; i++)
        {
            // Boss is not serialized, so it travels only as BossJson. An empty string means no
            // boss.
            Iterations[i].Boss = String.IsNullOrEmpty(Iterations[i].BossJson) ? null : JsonUtility.FromJson<M3Boss>(Iterations[i].BossJson);

            // Arrays shorter than SpecialCount are replaced by new zeroed arrays, and any values
            // they held are dropped.
            if (Iterations[i].SpecialChance.Length < M3Iteration.SpecialCount)
            {
                Iterations[i].SpecialChance = new int[M3Iteration.SpecialCount];
                Iterations[i].SpecialLimit = new int[M3Iteration.SpecialCount];
                Iterations[i].SpecialChip = new M3Chip[M3Iteration.SpecialCount];
            }
        }
    }

    /// <summary>
    /// Deep copy by a JSON round trip. The copy's bosses come from BossJson as it currently stands.
    /// </summary>
    public M3Level Copy()
    {
        M3Level lvl = JsonUtility.FromJson<M3Level>(JsonUtility.ToJson(this));
        lvl.IsChallenge = IsChallenge;

        lvl.JobAfterLoad();
        return lvl;
    }

    public void JobBeforeSave()
    {
        for (int i = 0; i < Chips.Length; i++)
        {
            // Covers of width 0 are left out, so the HiddenJson on that cell is cleared.
            if (Cells[i].Hidden != null && Cells[i].Hidden.Width != 0)
            {
                Cells[i].HiddenJson = JsonUtility.ToJson(Cells[i].Hidden);
            }
            else
            {
                Cells[i].HiddenJson = String.Empty;
            }
        }

        for (int i = 0; i < Iterations.Count; i++)
        {
            // Writes an empty string for no boss, which matches the IsNullOrEmpty check on load.
            Iterations[i].BossJson = Iterations[i].Boss == null ? String.Empty : JsonUtility.ToJson(Iterations[i].Boss);
        }
    }

    /// <summary>
    /// Shifts every chip type from Green upward by one enum value and turns Red into Random.
    /// </summary>
    void ConvertRandomCrystals()
    {
        for (int i = 0; i < Chips.Length; i++)
        {
            if(Chips[i].Type >= M3ChipType.Green)
            {
                Chips[i].Type++;
            }
            else if(Chips[i].Type == M3ChipType.Red)
            {
                Chips[i].Type = M3ChipType.Random;
            }
        }

        Ver = 1;
    }

    /// <summary>
    /// On a free cell, tries to place the cover. On the anchor cell of an existing cover, a zero
    /// width or height removes it. Returns true only when a cover was placed, and a covered cell
    /// that is not an anchor is left alone.
    /// </summary>
    public bool PushHidden(M3Hidden hidden, int cell)
    {
        if (hidden != null)
        {
            if (Hidden[cell] == -1)
            {
                return PlaceHidden(hidden, cell);
            }
            else if (Hidden[cell] == cell)
            {
                if (hidden.Width == 0 || hidden.Height == 0)
                {
                    RemoveHidden(cell);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Checks every target cell before writing anything, so a failure leaves the level unchanged.
    /// </summary>
    private bool PlaceHidden(M3Hidden hidden, int cell)
    {
        for (int y = 0; y < hidden.Height; y++)
        {
            for (int x = 0; x < hidden.Width; x++)
            {
                // Stops the cover wrapping into the next row. For example, a cover of width 3
                // placed two columns before the right edge fails when x reaches 2.
                if (x + cell % M3Field.Width >= M3Field.Width)
                {
                    return false;
                }

                int idx = cell + x + y * M3Field.Width;
                if (idx >= M3Field.Size)
                {
                    return false;
                }

                // Each covered cell must be free and already have the cover's cell type.
                if (Hidden[idx] != -1 || Cells[idx].Type != hidden.Cover)
                {
                    return false;
                }
            }
        }

        Cells[cell].Hidden = hidden;
        for (int y = 0; y < hidden.Height; y++)
        {
            for (int x = 0; x < hidden.Width; x++)
            {
                Hidden[cell + x + y * M3Field.Width] = cell;
            }
        }
        return true;
    }

    /// <summary>
    /// Clears exactly the rectangle the stored cover spans, then detaches the cover from its
    /// anchor.
    /// </summary>
    private void RemoveHidden(int cell)
    {
        M3Hidden h = Cells[cell].Hidden;
        for (int y = 0; y < h.Height; y++)
        {
            for (int x = 0; x < h.Width; x++)
            {
                Hidden[cell + x + y * M3Field.Width] = -1;
            }
        }

        Cells[cell].Hidden = null;
    }

    public int GetChipSumHealth(M3ChipType chip, int chipParam)
    {
        int res = 0;
        for (int i = 0; i < Chips.Length; i++)
        {
            if (Chips[i].Type == chip)
            {
                // A chipParam of -1 matches any Param1.
                if (chipParam == -1 || chipParam == Chips[i].Param1)
                {
                    res += Chips[i].Health;
                }
            }
        }
        return res;
    }

    public int GetChipSum(M3ChipType chip, int chipParam)
    {
        int res = 0;
        for (int i = 0; i < Chips.Length; i++)
        {
            if (Chips[i].Type == chip)
            {
                if (chipParam == -1 || chipParam == Chips[i].Param1)
                {
                    res++;
                }
            }
        }
        return res;
    }

    public int GetCellSumHealth(M3CellType cell)
    {
        int res = 0;
        for (int i = 0; i < Cells.Length; i++)
        {
            if (Cells[i].Type == cell)
            {
                res += Cells[i].Health;
            }
        }
        return res;
    }
    public int GetBonusSumHealth(M3ChipBonus bonus)
    {
        int res = 0;
        for (int i = 0; i < Chips.Length; i++)
        {
            if (Chips[i].Bonus == bonus)
            {
                res += Chips[i].BonusHealth;
            }
        }
        return res;
    }

    /// <summary>
    /// Counts one per cover, at its anchor cell where Hidden[i] == i, rather than summing any
    /// health.
    /// </summary>
    public int GetHiddenSumHealth()
    {
        int res = 0;
        for (int i = 0; i < Chips.Length; i++)
        {
            if(Hidden[i] == i)
            {
                res++;
            }
        }
        return res;
    }
};
