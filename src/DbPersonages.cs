using System;
using System.Collections.Generic;

[Serializable]
internal class DbAbility
{
    public string Icon;
    public int Cost;
    public string Class;
    public string FrameColor;
    public string SelectColor;
    public string Name;
    public string Desc;
    public int PartPrice;
    public int CrystalPrice;
    /// <summary>
    /// Upgrading to the next level costs TicketPrice of resource TicketId and CoinPrice coins; a
    /// TicketPrice of 0 marks the last level.
    /// </summary>
    public int TicketId;
    public int TicketPrice;
    public int CoinPrice;
    public int Power;
}

[Serializable]
internal class DbPers
{
    public int Id;
    public string Name;
    public string Desc;
    public string Prefab;
    public string Icon;
    public string FonFxColor;
    /// <summary>
    /// Resource id of this helper's parts; drop and shop rewards choose among these ids.
    /// </summary>
    public int PartId;
    /// <summary>
    /// The next helper offered is the one whose Order is one above the highest available.
    /// </summary>
    public int Order;
    public string Sku;
    /// <summary>
    /// Chip type (M3ChipType, Red is 3) that fills this helper's mana.
    /// </summary>
    public int ManaChip;
    /// <summary>
    /// Indexed by level minus one.
    /// </summary>
    public List<DbAbility> Ability;
}

[Serializable]
internal class DbPersonages : DbSignature
{
    public List<DbPers> Personages;
}
