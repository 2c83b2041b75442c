/*
 * Crystal shop window reacting to a completed store purchase by sku. It disables every pack button
 * and flies crystal icons from the bought pack to the crystal counter. It then adds the crystals
 * back in portions as icons land. FlyReward first removes the full pack amount, then gives equal
 * shares and any remainder, so the total is unchanged. A busy flag queues purchases, and the
 * buttons come back when the flight ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;

class ShopCrystalWnd : MarketScrollData
{
    private CrystallInap[] _items;
    private FlyBezierItem _fly;
    private FlyBezierItem _flyGame;
    private CrystalResItem _crystal;
    private bool _isFly;

    protected override void OnAwake()
    {
        base.OnAwake();
        _items = GetComponentsInChildren<CrystallInap>();
        _fly = GetChild<FlyBezierItem>("fly");
        _flyGame = GetChild<FlyBezierItem>("fly_game");
    }

    public void Setup(CrystalResItem crystals)
    {
        _crystal = crystals;
        _fly.Visible = false;
        _flyGame.Visible = false;
    }

    readonly List<FlyBezierItem> _pool = new List<FlyBezierItem>();
    FlyBezierItem  GetFly()
    {
        for (int i = 0; i < _pool.Count; i++)
        {
            if (!_pool[i].IsFly) return _pool[i];
        }
        // New icons are cloned from the game-scene template when the current manager is the game
        // context, otherwise from the menu template.
        var item = (ScreenManager.CurManager is GameContext) ? _flyGame.Clone() : _fly.Clone();
        _pool.Add(item);
        return item;
    }

    IEnumerator FlyReward(DbResVal reward, int count, float delay, int packs)
    {
        _isFly = true;
        // Takes away the whole pack amount so the shares below add it back as icons arrive.
        DataStorage.Player.PayRes(reward.Id, reward.Count, "");
        reward.Count = count / packs;
        yield return new WaitForSeconds(0.9f);
        DataStorage.Player.GainReward(reward, "");
        for (int i = 1; i < packs; i++) 
        {
            yield return new WaitForSeconds(delay);
            DataStorage.Player.GainReward(reward, "");
        }
        // Integer shares leave a remainder: 500 crystals over 12 icons gives 41 each, 492 in
        // total, then a final 8.
        if (count - reward.Count * packs > 0) 
        {
            reward.Count = count - reward.Count * packs;
            DataStorage.Player.GainReward(reward, "");
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < _pool.Count; i++)
        {
            if (_pool[i].IsFly) _pool[i].Stop();
        }
        _isFly = false;

        for(int i = 0; i < _items.Length; i++) {
            _items [i].Disable = false;
        }
    }

    public IEnumerator OnPurchase(string sku)
    {
        while (_isFly)
            yield return new WaitForSeconds(0.1f);
        for(int i = 0; i < _items.Length; i++) _items[i].Disable = true;

        // Icon spacing and count per pack, indexed by item position, so there can be at most six
        // items.
        float[] delays = new float[]{0.2f, 0.2f, 0.2f, 0.2f, 0.15f, 0.1f};
        int[] flyCounts = new int[]{1,4,8,12,20,30};

        for (int i = 0; i < _items.Length; i++)
        {
            if (_items[i].Item.Sku == sku)
            {
                for (int j = 0; j < flyCounts[i]; j++)
                {
                    var fly = GetFly();
                    fly.SetStartPoint(_items[i].Self);
                    fly.Run(j*delays[i], _crystal.GetFlyTransform());
                }
                var reward = new DbResVal(ResId.Crystals, _items[i].Item.Count);
                // Started on the DataLoader instance, so the grants continue even if this window's
                // object is deactivated.
                DataLoader.Instance.StartCoroutine(FlyReward (reward, _items[i].Item.Count, delays[i], flyCounts[i]));
                new AE_BuyCrystalls(false, _items[i].Item.Count).Send();
                break;
            }
        }
    }
}
