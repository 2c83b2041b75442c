/*
 * Runs a shop screen that sells one spare-part resource in three pack sizes for crystals. OnShow
 * fills each slot from the resource chosen by ShowParam. On a buy, OnBuy charges crystals, grants
 * the resource, saves and logs the purchase, then animates icons flying toward the hero portrait.
 * Those icons come from a pool of clones of one template. When the player lacks crystals, it opens
 * the bank screen instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal class ShopPartsWnd : GuiScreen
{
    /// <summary>
    /// Reusable fly animations; GetFly adds clones here and never removes them, so the pool grows
    /// to the largest number in flight at once.
    /// </summary>
    private readonly List<FlyBezierItem> _pool = new List<FlyBezierItem>();
    private readonly ShopItem[] _items = new ShopItem[3];
    /// <summary>
    /// Parallel tables by slot index: slot 0 sells 5 parts for 20 crystals and launches 5 icons,
    /// slot 1 sells 20 for 70 with 8 icons, slot 2 sells 50 for 150 with 12 icons.
    /// </summary>
    private readonly int[] _count = { 5, 20, 50 };
    private readonly int[] _price = { 20, 70, 150 };
    private readonly int[] _flyCount = { 5, 8, 12 };

    /// <summary>
    /// Template only; OnShow hides it and GetFly clones it, so it never flies itself.
    /// </summary>
    private FlyBezierItem _fly;
    private Transform _pers;

    protected override void OnLoad()
    {
        base.OnLoad();
        for (int i = 0; i < _items.Length; i++)
        {
            _items[i] = GetChild<ShopItem>("item" + i);
            _items[i].OnBuy += OnBuy;
        }
        _fly = GetChild<FlyBezierItem>("fly");
        _pers = GetChild<HelperItem>("btn_main_hero").GetChild<Image>("helper_icon").transform;
    }

    protected override void OnShow()
    {
        base.OnShow();
        // ShowParam is used as a key into DataStorage.Resources, so all three slots show the same
        // resource with different counts.
        DbResource res = DataStorage.Resources[ShowParam];
        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].Setup(res);
            _items[i].SetCount(_count[i]);
            _items[i].SetPrice(_price[i]);
        }
        _fly.Visible = false;
        new AE_OpenShop("spare_parts").Send();
    }

    /// <summary>
    /// Returns the first pooled item not currently flying, and clones the template only when every
    /// pooled item is busy.
    /// </summary>
    private FlyBezierItem GetFly()
    {
        for (int i = 0; i < _pool.Count; i++)
        {
            if (!_pool[i].IsFly)
                return _pool[i];
        }

        FlyBezierItem result = _fly.Clone<FlyBezierItem>(null);
        _pool.Add(result);
        return result;
    }

    private void OnBuy(ShopItem item)
    {
        // PayRes decides the branch: a true result means the crystals were taken, and false leads
        // to the bank screen with nothing granted.
        if (DataStorage.Player.PayRes(DbResVal.CrystalsId, item.GetPrice(), "magicShop"))
        {
            DbResource resDb = item.Item;
            int count = item.GetCount();
            DbResVal add = new DbResVal(resDb.Id, count);
            DataStorage.Player.GainReward(add, "magicShopItem");
            // Besides granting the parts, adds the pack size to the resource's Bought counter
            // before the save below, so both are persisted together.
            DataStorage.Player.GetRes(add.Id).Bought += add.Count;
            Saver.DoSave();
            new AE_BuyParts(resDb.ReadableId).Send();
            AnalyticsManager.SendShopBuy(resDb.ReadableId);
            // Refreshes the slots after the purchase; this also sends the AE_OpenShop event again.
            OnShow();

            // Looks up the pack size in _count to get its icon count; for example a count of 20 is
            // at index 1, which gives 8 icons. The counts come from _count through OnShow, so the
            // lookup finds them.
            int flyCount = _flyCount[System.Array.IndexOf(_count, count)];
            for (int j = 0; j < flyCount; j++)
            {
                var fly = GetFly();
                fly.SetStartPoint(item.Self);
                fly.Object.GetComponent<Image>().sprite = ResStorage.GetSprite(resDb.Icon);
                // Staggers launches by 0.2 seconds, so 8 icons start at 0, 0.2, up to 1.4 seconds,
                // all flying to the hero icon.
                fly.Run(j * 0.2f, _pers);
            }
        }
        else
            SwitchScreen("bank");
    }
}
