/*
 * Hearts shop window with items for watching an ad, waiting for the next ad, buying hearts and
 * buying unlimited hearts. Each reward flies pooled icons toward the heart counter. A separate
 * coroutine per icon grants one unit when it lands. _isFly counts units not yet granted, so a new
 * flight waits for zero and saving happens after every grant.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class ShopHeartsWnd : MarketScrollData
{
    private HeartResItem _hearts;
    private HeartAdsItem _itemAds;
    private HeartAdsWaitItem _itemWaitAds;
    private HeartBuyItem _itemBuy;
    private HeartInfItem _itemInf;
    private FlyBezierItem _fly;
    private FlyBezierItem _flyGame;
    private int _isFly;

    protected override void OnAwake()
    {
        base.OnAwake();
        _fly = GetChild<FlyBezierItem>("fly");
        _flyGame = GetChild<FlyBezierItem>("fly_game");
        _itemAds = GetChild<HeartAdsItem>("hearts_ads");
        _itemWaitAds = GetChild<HeartAdsWaitItem>("hearts_ads1");
        _itemBuy = GetChild<HeartBuyItem>("hearts_buy");
        _itemInf = GetChild<HeartInfItem>("hearts_unlim");
    }

    public void Setup(HeartResItem hearts)
    {
        _hearts = hearts;
        _fly.Visible = false;
        _flyGame.Visible = false;
        Refresh();
    }

    public void OnBuyHearts()
    {
        // Five hearts, one icon and one grant each.
        DataLoader.Instance.StartCoroutine(FlyReward(_itemBuy.Self, 5, false));
    }

    public void OnBuyUnlims()
    {
        // One icon worth one period of unlimited hearts.
        DataLoader.Instance.StartCoroutine(FlyReward(_itemInf.Self, 1, true));
    }

    public void OnAdsRewarded()
    {  
        DataStorage.Player.CheckHeartsRestore();
        // The next rewarded ad becomes available at the current time plus the configured wait.
        DataStorage.Player.HeartAdsTimer = Helper.TimeStamp + DataStorage.Contants.HeartRestoreAdsTime;
        Refresh();
        DataLoader.Instance.StartCoroutine(FlyReward(_itemWaitAds.Self, 1, false));
        new AE_BuyHearts("video", false, 1).Send();
    }

    readonly List<FlyBezierItem> _pool = new List<FlyBezierItem>();
    FlyBezierItem  GetFly()
    {
        for (int i = 0; i < _pool.Count; i++)
        {
            if (!_pool[i].IsFly) return _pool[i];
        }
        var item = (ScreenManager.CurManager is GameContext) ? _flyGame.Clone() : _fly.Clone();
        _pool.Add(item);
        return item;
    }

    IEnumerator GainFlyReward(float delay, bool infHeart)
    {
        yield return new WaitForSeconds(0.9f+delay);
        if (infHeart)
        {
            // An expired timer restarts from now, otherwise time is added to its current end: with
            // T left it ends at now + T + InfHeartsTime.
            if (DataStorage.Player.InfHeartTimer < Helper.TimeStamp)
                DataStorage.Player.InfHeartTimer = Helper.TimeStamp;
            DataStorage.Player.InfHeartTimer += DataStorage.Contants.InfHeartsTime;
        }
        else
        {
            DataStorage.Player.Hearts++;
        }
        // Refresh runs after each grant so the items reflect the new hearts state.
        _isFly--;
        Refresh();
    }

    IEnumerator FlyReward(Transform startPoint, int count, bool infHeart)
    {
        while (_isFly > 0) yield return new WaitForSeconds(0.1f);
        // Each icon's grant coroutine decrements this once.
        _isFly = count;
        for (int i = 0; i < count; i++)
        {
            var fly = GetFly();
            fly.SetStartPoint(Self);
            fly.SetStartPoint(startPoint);
            fly.Run(i*0.2f, _hearts.GetFlyTransform());
            fly.Object.GetComponent<Image>().sprite = infHeart ? _itemInf.FlySprite : _itemBuy.FlySprite;
            // The grant delay matches the icon's launch delay, so icon i grants 0.9 + 0.2*i
            // seconds after launch.
            DataLoader.Instance.StartCoroutine(GainFlyReward(i*0.2f, infHeart));
        }
        while (_isFly > 0) yield return new WaitForSeconds(0.1f);
        // Reached only after every unit has been granted.
        Saver.DoSave();
    }

    public void Refresh()
    {
        _itemAds.Setup();
        _itemWaitAds.Setup();
        _itemBuy.Setup();
        _itemInf.Setup();
    }
}
