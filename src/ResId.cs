/// <summary>
/// Resource ids of Params/resources.json, as DbResVal.Id and the keys of DataStorage.Resources.
/// Crystals is 1 ("money_crystals", DbResVal.CrystalsId) and Coin is 18 (the coin packs that
/// ShopCoinWnd and MarketConfirmWnd read); the mana potion, 5, is reached by its readable id
/// instead. The reported x2 reward name is the lowercased enum name.
/// </summary>
internal enum ResId
{
    Crystals = 1,
    Hammer = 2,
    Swap = 3,
    Rune = 4,
    DragonTicket = 14,
    Coin = 18
}
