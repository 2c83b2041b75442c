/*
 * Static registry that maps chip types, chip bonuses, task types and cell types to shared handler
 * objects, one table per event kind: neighbour, swap, last line, spawn, collect and field. Init
 * fills every table once, and before that each getter returns null. Getters that take both a chip
 * and a bonus check the bonus table first, so a bonus handler wins over the chip's own. Some field
 * entries reuse the same instance under several keys, so per-instance state such as a skipped turn
 * is shared across those lookups.
 */
using System.Collections.Generic;

internal static class FuncFabric
{
    // chip 2 neighbour functions
    private static readonly Dictionary<int, INeighbourFunc> NeighbourChip = new Dictionary<int, INeighbourFunc>();
    // chip 2 swap functions
    private static readonly Dictionary<int, ISwapFunc> SwapChip = new Dictionary<int, ISwapFunc>();
    // chip 2 last line functions
    private static readonly Dictionary<int, ILastLineFunc> LastLineChip = new Dictionary<int, ILastLineFunc>();
    // chip 2 on spawn functions
    private static readonly Dictionary<int, ISpawnFunc> SpawnChip = new Dictionary<int, ISpawnFunc>();
    // chip 2 on collect functions
    private static readonly Dictionary<int, ICollectFunc> CollectChip = new Dictionary<int, ICollectFunc>();

    // bonus 2 spawn functions
    private static readonly Dictionary<int, ISpawnFunc> SpawnBonus = new Dictionary<int, ISpawnFunc>();
    // bonus 2 on collect functions
    private static readonly Dictionary<int, ICollectFunc> CollectBonus = new Dictionary<int, ICollectFunc>();

    // task 2 field
    private static readonly Dictionary<int, IFieldFunc> FieldFunc = new Dictionary<int, IFieldFunc>();
    // chip 2 field
    private static readonly Dictionary<int, IFieldFunc> FieldChip = new Dictionary<int, IFieldFunc>();
    // bonus 2 field
    private static readonly Dictionary<int, IFieldFunc> FieldBonus = new Dictionary<int, IFieldFunc>();
    // cell 2 field
    private static readonly Dictionary<int, IFieldFunc> FieldCell = new Dictionary<int, IFieldFunc>();

    /// <summary>
    /// Makes Init idempotent. Without this guard, a second call would repeat the Dictionary.Add
    /// calls and throw on duplicate keys.
    /// </summary>
    private static bool _inited;

    /// <summary>
    /// Settable from outside. None of the GetField lookups below consult it.
    /// </summary>
    public static IFieldFunc BossFunc { get; set; }

    public static void Init()
    {
        // Returns early on repeat calls, so the handler instances created below stay the ones
        // handed out for the life of the process.
        if (_inited)
            return;

        _inited = true;

        // chip 2 neighbour functions
        NeighbourChip.Add((int) M3ChipType.SideNeighbour, new SideNeighbourFunc());
        // Each grower colour gets its own BoxGrowerFunc object. CollectChip creates a further
        // separate set for the same colours.
        NeighbourChip.Add((int) M3ChipType.GrowerRed, new BoxGrowerFunc());
        NeighbourChip.Add((int) M3ChipType.GrowerYellow, new BoxGrowerFunc() );
        NeighbourChip.Add((int) M3ChipType.GrowerBlue, new BoxGrowerFunc());
        NeighbourChip.Add((int) M3ChipType.GrowerPurple, new BoxGrowerFunc());
        NeighbourChip.Add((int) M3ChipType.GrowerGreen, new BoxGrowerFunc());
        NeighbourChip.Add((int) M3ChipType.GrowerWhite, new BoxGrowerFunc());
        NeighbourChip.Add((int) M3ChipType.Roots, new RootCollectFunc());
        NeighbourChip.Add((int) M3ChipType.Bullet, new SideNeighbourFunc());
        NeighbourChip.Add((int) M3ChipType.Gnome, new SideNeighbourFunc());
        NeighbourChip.Add((int) M3ChipType.GrowFlower, new GrowFlowerFunc());
        NeighbourChip.Add((int) M3ChipType.Totem, new TotemFunc());
        NeighbourChip.Add((int) M3ChipType.ColorBox, new ColorBoxFunc());
        NeighbourChip.Add((int) M3ChipType.SandClock, new SandClockFunc());
        NeighbourChip.Add((int) M3ChipType.CurseSide, new SideNeighbourFunc());

        // chip 2 swap functions
        SwapChip.Add((int) M3ChipType.ColorBomb, new ColorBombFunc());

        // chip 2 last line functions
        LastLineChip.Add((int) M3ChipType.Item1, new ThingFunc());
        LastLineChip.Add((int) M3ChipType.Item2, new ThingFunc());

        // chip 2 on spawn functions
        SpawnChip.Add((int) M3ChipType.Item1, new ThingFunc());
        SpawnChip.Add((int) M3ChipType.Item2, new ThingFunc());
        SpawnChip.Add((int) M3ChipType.SandClock, new SandClockFunc());
        SpawnChip.Add((int) M3ChipType.BigChip1, new BigChipSpawn());

        // bonus 2 spawn functions
        SpawnBonus.Add((int) M3ChipBonus.CrossBomb, new CrossBombFunc());
        SpawnBonus.Add((int) M3ChipBonus.HorAreaBomb, new HorAreaBombFunc());
        SpawnBonus.Add((int) M3ChipBonus.VertAreaBomb, new VertAreaBombFunc());
        SpawnBonus.Add((int) M3ChipBonus.BigAreaBomb, new BigAreaBombFunc());
        SpawnBonus.Add((int) M3ChipBonus.GoliathBomb, new GoliathBombFunc());

        // bonus 2on collect functions
        CollectBonus.Add((int) M3ChipBonus.BonusCube, new BonusCollectFunc());
        CollectBonus.Add((int)M3ChipBonus.AreaBomb, new AreaBombFunc());
        CollectBonus.Add((int)M3ChipBonus.HorBomb, new HorBombFunc());
        CollectBonus.Add((int)M3ChipBonus.VertBomb, new VertBombFunc());
        CollectBonus.Add((int)M3ChipBonus.TrolFire, new TrolFireCollectFunc());
        CollectBonus.Add((int) M3ChipBonus.PickAxe, new BonusCollectFunc());
        CollectBonus.Add((int) M3ChipBonus.Cursed, new CursedFunc());

        // chip 2 on collect functions
        CollectChip.Add((int) M3ChipType.GrowerRed, new BoxGrowerFunc());
        CollectChip.Add((int) M3ChipType.GrowerYellow, new BoxGrowerFunc());
        CollectChip.Add((int) M3ChipType.GrowerBlue, new BoxGrowerFunc());
        CollectChip.Add((int) M3ChipType.GrowerPurple, new BoxGrowerFunc());
        CollectChip.Add((int) M3ChipType.GrowerGreen, new BoxGrowerFunc());
        CollectChip.Add((int) M3ChipType.GrowerWhite, new BoxGrowerFunc());
        CollectChip.Add((int) M3ChipType.GrowFlower, new GrowFlowerFunc());
        CollectChip.Add((int) M3ChipType.Totem, new TotemFunc());
        CollectChip.Add((int) M3ChipType.SandClock, new SandClockFunc());

        // task 2 field
        FieldFunc.Add((int) M3TaskType.Roots, new ReproductionFunc(M3ChipType.Roots, M3ChipBonus.None));
        // ColorRoots registers chip None with bonus TrolFire. ReproductionFunc then matches source
        // cells by bonus and copies the target chip's type when it spreads.
        FieldFunc.Add((int) M3TaskType.ColorRoots, new ReproductionFunc(M3ChipType.None, M3ChipBonus.TrolFire));
        FieldFunc.Add((int) M3TaskType.Hidden, new HiddenFunc());
        FieldFunc.Add((int) M3TaskType.TimerBomb, new TimerBombFunc());

        // bonus 2 field
        FieldBonus.Add((int) M3ChipBonus.TrolFire, FieldFunc[(int) M3TaskType.ColorRoots]);
        // Entries here and in FieldChip read instances out of FieldFunc, so FieldFunc must be
        // filled first. The indexer throws KeyNotFoundException for a missing key.
        FieldBonus.Add((int) M3ChipBonus.TimerBomb, FieldFunc[(int) M3TaskType.TimerBomb]);

        // chip 2 field
        FieldChip.Add((int) M3ChipType.Roots, FieldFunc[(int) M3TaskType.Roots]);
        // The Roots chip entry just added is the same ReproductionFunc as the Roots task entry.
        // SkipNextTurn called through either lookup affects both.
        FieldChip.Add((int) M3ChipType.Frog, new FrogFunc());
        FieldChip.Add((int) M3ChipType.Totem, new TotemFunc());
        FieldChip.Add((int) M3ChipType.Bottle, new BottleFunc());

        // cell 2 field
        FieldCell.Add((int) M3CellType.Water, new WaterFunc());
    }

    /// <summary>
    /// Bonus wins over chip. For example, (SandClock, GoliathBomb) yields GoliathBombFunc.
    /// (SandClock, a bonus with no spawn entry) falls through to SandClockFunc. Returns null when
    /// neither table has the key.
    /// </summary>
    public static ISpawnFunc GetSpawn(M3ChipType chip, M3ChipBonus bonus)
    {
        ISpawnFunc res;
        if (SpawnBonus.TryGetValue((int) bonus, out res))
            return res;

        if (SpawnChip.TryGetValue((int) chip, out res))
            return res;

        return null;
    }

    /// <summary>
    /// Looks up by chip type only and returns null for chips that have no neighbour reaction.
    /// </summary>
    public static INeighbourFunc GetNeighbour(M3ChipType chip, M3ChipBonus bonus)
    {
        INeighbourFunc res;
        if (NeighbourChip.TryGetValue((int) chip, out res))
            return res;

        return null;
    }
	
    public static ISwapFunc GetSwap(M3ChipType chip, M3ChipBonus bonus)
    {
        ISwapFunc res;
        if (SwapChip.TryGetValue((int) chip, out res))
            return res;

        return null;
    }
	
    public static ILastLineFunc GetLastLine(M3ChipType chip, M3ChipBonus bonus)
    {
        ILastLineFunc res;
        if (LastLineChip.TryGetValue((int) chip, out res))
            return res;

        return null;
    }

    /// <summary>
    /// Bonus first, then chip. A grower chip carrying HorBomb gets HorBombFunc instead of
    /// BoxGrowerFunc.
    /// </summary>
    public static ICollectFunc GetCollect(M3ChipType chip, M3ChipBonus bonus)
    {
        ICollectFunc res;
        if (CollectBonus.TryGetValue((int) bonus, out res))
            return res;

        if (CollectChip.TryGetValue((int) chip, out res))
            return res;

        return null;
    }
	
    /// <summary>
    /// Task-level field handler, for example the shared ReproductionFunc for the Roots task.
    /// Returns null for unregistered tasks.
    /// </summary>
    public static IFieldFunc GetField(M3TaskType task)
    {
        IFieldFunc res;
        if (FieldFunc.TryGetValue((int) task, out res))
            return res;

        return null;
    }
	
    /// <summary>
    /// TrolFire and TimerBomb bonuses resolve to the same objects as their task entries, and the
    /// bonus is checked before the chip.
    /// </summary>
    public static IFieldFunc GetField(M3ChipType chip, M3ChipBonus bonus)
    {
        IFieldFunc res;
        if (FieldBonus.TryGetValue((int) bonus, out res))
            return res;

        if (FieldChip.TryGetValue((int) chip, out res))
            return res;

        return null;
    }

    /// <summary>
    /// Only Water has a cell handler, so every other cell type returns null.
    /// </summary>
    public static IFieldFunc GetField(M3CellType cell)
    {
        IFieldFunc res;
        if (FieldCell.TryGetValue((int) cell, out res))
            return res;

        return null;
    }
}
