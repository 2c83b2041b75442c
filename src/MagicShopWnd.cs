/*
 * Shop list built from one template item. Refresh counts personages that have a SKU and are not
 * owned, and sizes the pool to that count plus the available parts. It fills personage slots
 * first, then part slots. Buying opens a detail screen, and a crystal payment resets the shop.
 */
using System.Collections.Generic;
using UnityEngine.Events;

internal class MagicShopWnd : GuiScreen
{
    private ShopItem _sample;
    private readonly List<ShopItem> _pool = new List<ShopItem>();

    protected override void OnLoad()
    {
        base.OnLoad();
        _sample = GetChild<ShopItem>("item");
    }

    protected override void OnShow()
    {
        base.OnShow();
        Refresh();
    }

    public void Refresh()
    {
        var k = 0;
        foreach (var p in DataStorage.Personages)
            if (!string.IsNullOrEmpty(p.Value.Sku) && !DataStorage.Player.HavePers(p.Key))
                k++;
        // Two unowned personages with SKUs and three parts give five items: slots 0–1 for
        // personages and 2–4 for parts.
        Helper.ResizePool(_pool, _sample, LoaderContext.AvailableParts.Count + k, OnCreateItem);

        var n = 0;

        foreach (var p in DataStorage.Personages)
        {
            if (string.IsNullOrEmpty(p.Value.Sku) || DataStorage.Player.HavePers(p.Key)) continue;
            _pool[n].Setup(p.Value);
            n++;
        }

        for (var i = 0; i < LoaderContext.AvailableParts.Count; i++)
        {
            var res = DataStorage.Resources[LoaderContext.AvailableParts[i]];
            _pool[n].Setup(res);
            n++;
        }
    }

    private void OnCreateItem(ShopItem item)
    {
        // Subscribed only when the pool creates an item, so a reused item keeps a single handler.
        item.OnBuy += OnBuy;
    }

    private void OnBuy(ShopItem item)
    {
        if (item.Item != null) SwitchScreen("shop_part  " + item.Item.Id);
        else if (item.Pers != null) SwitchScreen("shop_pers_info  " + item.Pers.Id);
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if (btn == "btn_up_abillity")
        {
            // A failed payment opens the bank. On success the state is saved and the list is
            // rebuilt by rerunning OnShow.
            if (DataStorage.Player.PayRes(DbResVal.CrystalsId, DataStorage.Contants.ShopResetPrice, "shop_reset"))
            {
                Saver.DoSave();
                OnShow();
            }
            else SwitchScreen("bank");
        }
        else base.OnBtnClick(btn, action);
    }
}
