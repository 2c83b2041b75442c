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
    public int PartId;
    public int Order;
    public string Sku;
    public List<DbAbility> Ability;
}

[Serializable]
internal class DbPersonages : DbSignature
{
    public List<DbPers> Personages;
}
