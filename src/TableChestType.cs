/// <summary>
/// The number goes to the chest screen as its show parameter, where 1 means the ad chest and any
/// other value the chest bought with crystals.
/// </summary>
internal enum TableChestType
{
    Crystal = 0,
    Ads = 1,
    Auction = 2,
    Puzzle = 3
}
