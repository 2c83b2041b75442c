/*
 * Store catalogue: each DbSkuItem ties a SKU to a personage or to a count of a named resource, and
 * LoaderContext.OnPurchase looks entries up here by SKU.
 */
using System;
using System.Collections.Generic;

// Unity 内課金アイテム情報

[Serializable]
internal class DbSkuItem
{
    public string Sku;
    public string Resource;
    public int Personage;
    public int Count;
    public int Price;
}

[Serializable]
internal class DbBank : DbSignature
{
    public List<DbSkuItem> Items;

    public override void OnBadSignature()
    {
        base.OnBadSignature();
        for (var i = 0; i < Items.Count; i++)
        {
            Items[i].Count = 50;
        }
    }

    // Sku から、それに紐づくアイテムを取得
    public DbSkuItem GetSkuItem(string sku)
    {
        // Linear scan where the first entry with an equal SKU wins; null means no entry matched.
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].Sku == sku)
            {
                return Items[i];
            }
        }

        return null;
    }
}
