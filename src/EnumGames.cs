/*
 * Enumerations and two small structs for in-app products, tutorials and the match-3 field: chips,
 * bonuses, directions, tasks, animations, cells, sounds and effects. Most members take implicit
 * values counted from 0 or from an explicit None = -1, so inserting a member shifts every value
 * after it. The two serializable structs pair an enum key with an AudioSource or an M3FieldFxBase.
 */
using UnityEngine;

/// <summary>
/// last comes after the fourteen products, so its value, 14, equals the product count. New products
/// belong before it.
/// </summary>
internal enum Inapps
{
    v2crystal0,  v2crystal1,  v2crystal2,  v2crystal3,   v2crystal4,   v2crystal5,
    unlim_hearts0,  unlim_hearts1, mana0, mana1, mana2, astrologer, chest_auction, cup_of_coffee, last 
}

internal enum DopTutors
{
    None = -1,
    ChangePers,  
    Story1, Story2, Story3, Story4, Story5, Story6, Story7, Story8, Story9, Story10,
    /// <summary>
    /// There is no Story13, so Story14 takes value 13 and each later story's value is one below the
    /// number in its name, for example Story39 is 38.
    /// </summary>
    Story11, Story12,  Story14,  Story15,  Story16,  Story17,  Story18,  Story19,  Story20,
    Story21,  Story22,  Story23,  Story24,  Story25,  Story26,  Story27,  Story28,  Story29,
    Story30,  Story31,  Story32,  Story33,  Story34, Story35,  Story36, Story37, 
    Story38, Story39
}

/// <summary>
/// Values run from None = 0 to Last = 40, the count of members before it; the six plain colors Red
/// to White are 3 to 8.
/// </summary>
internal enum M3ChipType 
{
    None,
    Hole,
    Random,
    Red,
    Yellow,
    Blue,
    Purple,
    Green,
    White,
    Stone,
    /// <summary>
    /// ColorBomb sits between GrowerRed (10) and GrowerYellow (12), so grower values are not a
    /// fixed offset from the plain color values.
    /// </summary>
    GrowerRed,
    ColorBomb,
    GrowerYellow,
    GrowerBlue,
    GrowerPurple,
    GrowerGreen,
    GrowerWhite,
    Volcano,
    Item1,
    Item2,
    Roots,
    Egg,
    Frog,
    GrowFlower,
    Totem,
    Manacatcher,
    ColorBox,
    SandClock,
    BigChipPiece,
    Combo,
    Bottle,
    BigChip1,
    Bullet,
    Colored,
    CurseSide,
    Garland,
    Gnome,
    Mud,
    RoadChar,
    SideNeighbour,
    Last
}

internal enum M3ChipBonus 
{
    None,
    Ice,
    RootsInvalid,
    TrolFire,
    VertBomb,
    HorBomb,
    AreaBomb,
    CrossBomb, // 7
    HorAreaBomb,
    VertAreaBomb,
    BigAreaBomb,
    GoliathBomb,
    TimerBomb,
    Web,
    Cursed,
    BonusCube,
    PickAxe,
    ForesterHorBomb,
    MatterRoot,
    /// <summary>
    /// Last is 19, the number of bonuses declared before it.
    /// </summary>
    Last
}

internal enum M3Dir 
{
    /// <summary>
    /// The eight compass points run clockwise from N = 0 to NW = 7, with Random = 8 after them.
    /// </summary>
    N,
    NE,
    E,
    SE,
    S,
    SW,
    W,
    NW,
    Random
}

internal enum M3TaskType
{
    None = -1,    
    /// <summary>
    /// The colors keep the order of M3ChipType but not its values: task Red is 0 while chip Red is
    /// 3.
    /// </summary>
    Red,
    Yellow,
    Blue,
    Purple,
    Green,
    White,
    Scores,
    RunicPlate,
    Stone,
    Ice,
    Item1,
    Item2,
    TrolFire,
    Roots,
    Egg,
    Hidden,
    Frog,
    TimerBomb,  
    Web,  
    GrowFlower,  
    WebTotem,
    ColorBoxRed,
    ColorBoxYellow,
    ColorBoxBlue,
    ColorBoxPurple,
    ColorBoxGreen,
    ColorBoxWhite,
	/// <summary>
	/// Cursed is 27, between ColorBoxWhite (26) and ColorBoxRandom (28).
	/// </summary>
	Cursed,
    ColorBoxRandom,
    Combo,
    Bottle,
    ColorRoots,
    MudCrystal,
    Last
}

internal enum M3AnimType 
{
    Idle,
    SpIdle,

    RegenerateUp,
    RegenerateDown,

    Jump,
    Attack,

    Destroy,
    Spawn,

    JumpFinish
}

internal enum M3CellType 
{
    Space,
    Simple,
    RunicPlate,
    Water,
    SpecialEmmiter,
    ShelfVert,
    ShelfHor,
    Cover,
    Matter,
    Road,
    Last
}


internal enum M3SndEvent
{
    Tips,
    DropLong,
    DropShort,
    Mana,
    Scores,
    Swap,
    SwapSwap,
    CollectCrystal,
    Upgrade,
    TaskComplete
}

internal enum M3FieldFx
{
    None = -1, 
    BombChip,
    HorBombRed,
    VertBombRed,
    AreaBombRed,
    ColorBullet,
    Tips,  
    Upgrade,
    ScoresRemoved,
    Goliath,  
    Mana,
    Replace,
    /// <summary>
    /// The red bomb effects are 1 to 3, but the other colors follow in threes from here: Yellow 11
    /// to 13, Blue 14 to 16, on up to White 23 to 25.
    /// </summary>
    HorBombYellow,
    VertBombYellow,
    AreaBombYellow,
    HorBombBlue,
    VertBombBlue,
    AreaBombBlue,
    HorBombPurple,
    VertBombPurple,
    AreaBombPurple,
    HorBombGreen,
    VertBombGreen,
    AreaBombGreen,
    HorBombWhite,
    VertBombWhite,
    AreaBombWhite,

    DracoAbility,
    ChipDestroy,
    DragonFire,

    BigfootAbility1,
    BigfootAbility2,
    BigfootAbility3,
    GrowFlower, 
    WebTotemCast,
    IceTotemCast,
    TrollAbility1,
    TrollAbility2,
    TrollMagic,
    VolcanoFireball, 
    VolcanoSpawn,

    BigfootAbility4, 
    TrollMeteorit,
    TrollAbility4,

    Regenerate,
    AstrologerStarfall,

	ComboTask,

    Cling,
    Jelly
}

internal enum TilesMapSchema
{
    Water,
    Space
}

internal enum TutorEvent
{
    Match3Reward,
    OnVictory
}

[System.Serializable]
internal struct M3FieldSoundData
{
    public M3SndEvent Event;
    public AudioSource Sound;
}

[System.Serializable]
internal struct M3FieldFxData
{
    public M3FieldFx Type;
    public M3FieldFxBase Fx;
}

public enum TutorialABEnum
{
    Tutorial_NONE = -1,
    Tutorial_A = 0,
    Tutorial_B = 1
}

internal enum Things
{
    None,
    PersParts,
    FireDragonPart,
    SnowflakePart,
    ChroomPart,
    ManaPotions,
    Crystals,
    Hearts,
    Skins
}
internal enum GameEvent
{
    FrogEat = 0,
    Hidden = 1,
    TotemSpawn = 2,
    BookFinishOpen = 3
}
internal enum GameEventType
{
    None = 0,
    Sale = 1,
    IncreaseReward = 2,
    BoostHeartsRestore = 3,
    HolidayGifts = 4,
    Special = 5,
    Levels = 6
}
internal enum TextTimerType
{
    Dotted,
    Readable
}

internal enum StartupPos { Default, Begin, End, Current }
