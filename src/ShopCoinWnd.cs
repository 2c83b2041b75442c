/*
 * Coin shop window. Buying a pack asks for confirmation, pays crystals, grants coins and saves. It
 * then flies pooled coin icons toward the coin counter. The flight removes the granted coins and
 * adds them back in portions as icons land, leaving the total unchanged, and a busy flag makes a
 * second flight wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

class ShopCoinWnd : MarketScrollData
{
    private ShopItem[] _items;
    private FlyBezierItem _fly;
    private FlyBezierItem _flyGame;
    private CoinResItem _coin;
    private bool       _isFly;

    protected override void OnAwake()
    {
        base.OnAwake();
        _items = GetComponentsInChildren<ShopItem>();
        for (int i = 0; i < _items.Length; i++)
        {
            ShopItem item = _items[i];
            item.OnBuy += OnBuy;
        }
        _fly = GetChild<FlyBezierItem>("fly");
        _flyGame = GetChild<FlyBezierItem>("fly_game");
    }

    public void Setup(CoinResItem coin)
    {
        _fly.Visible = false;
        _flyGame.Visible = false;
        _coin = coin;
        // Each item shows the pack of resource 18 at its own position, plus the first pack's size
        // and price, so that resource needs a pack per shop item.
        DbResource res = DataStorage.Resources[18];
        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].Setup(res, res.PackSize[i], res.PackPrice[i], res.PackSize[0], res.PackPrice[0], "");
        }
    }

    private void OnBuy(ShopItem item)
    {
        // The purchase runs only when the confirm screen calls back; without enough crystals the
        // no-resources node is shown instead.
        MarketConfirmWnd.OnConfirm = () =>
        {
            if (DataStorage.Player.PayRes(ResId.Crystals, item.GetPrice(), "shopCoins")) 
            {
                var reward = item.Item;
                var coins = item.GetCount ();
                var res = new DbResVal(reward.Id, coins); 
                DataStorage.Player.GainReward (res, "bank");
                Saver.DoSave();
                new AE_BuyCoins(false, coins).Send();
                AnalyticsManager.SendShopBuy(reward.ReadableId);
                DataLoader.Instance.StartCoroutine(RunFly(item));
            } 
            else ScreenManager.CurManager.CurScreen.ShowNode("no_resources crystal");
        };
        // The confirm screen gets the 1-based item number, negated when crystals fall short; an
        // unaffordable third item sends -3.
        int idx = System.Array.IndexOf(_items, item) + 1;
        ScreenManager.CurManager.SwitchScreen("market_confirm_purchase coin " + (DataStorage.Player.HaveRes(ResId.Crystals, item.GetPrice()) ? idx : -idx));
    }

    readonly List<FlyBezierItem> _pool = new List<FlyBezierItem>();
    private FlyBezierItem  GetFly()
    {
        for (int i = 0; i < _pool.Count; i++)
        {
            if (!_pool[i].IsFly) return _pool[i];
        }
        var item = (ScreenManager.CurManager is GameContext) ? _flyGame.Clone() : _fly.Clone();
        _pool.Add(item);
        return item;
    }
        
    public IEnumerator RunFly(ShopItem item)
    {
        while (_isFly)
            yield return new WaitForSeconds(0.1f);
        _isFly = true;
        for (int i = 0; i < item.FlyCount; i++)
        {
            var fly = GetFly();
            fly.SetStartPoint(item.Self);
            fly.Run(i * 0.2f, _coin.GetFlyTransform());
        }
        var reward = new DbResVal(item.Item.Id, item.GetCount());
        // Removes the coins granted in OnBuy so the portions below add them back in step with the
        // landing icons.
        DataStorage.Player.PayRes(reward.Id, reward.Count, "");
        reward.Count /= item.FlyCount;
        yield return new WaitForSeconds(0.9f);
        DataStorage.Player.GainReward(reward, "");
        for (int i = 1; i < item.FlyCount; i++) 
        {
            yield return new WaitForSeconds(0.2f);
            if(i == (item.FlyCount - 1))
                reward.Count = item.GetCount() - (item.GetCount() / item.FlyCount) * (item.FlyCount - 1);
            DataStorage.Player.GainReward(reward, "");
        }
        yield return new WaitForSeconds(0.1f);
        // Icons still flying after the last grant are stopped.
        for (int i = 0; i < _pool.Count; i++)
        {
            if (_pool[i].IsFly) _pool[i].Stop();
        }
        _isFly = false;
    }
}
