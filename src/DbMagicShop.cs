/// <summary>
/// Serializable magic-shop catalogue data; each item grants its Resource when set, otherwise opens
/// its Chest drop table, for crystals.
/// </summary>
[System.Serializable]
internal class DbMagicShopItem
{
    public string ReadableId;
    public string Resource;
    public string Chest;
    public string Name;
    public int Count;
    public int CrystalPrice;
    public int Limit;
}

[System.Serializable]
internal class DbMagicShop : DbSignature
{
    public System.Collections.Generic.List<DbMagicShopItem> Items;
}
