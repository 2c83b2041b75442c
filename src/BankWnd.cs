/*
 * Crystal shop window. After a purchase it sends crystal icons flying from the bought item to the
 * crystal counter and credits the crystals in step with them. OnPurchase waits for any running
 * flight, locks every item and starts pooled fly icons. It then hands the crediting to FlyReward,
 * which stops the remaining icons and unlocks the items at the end. _isFly keeps two purchase
 * animations from overlapping. The ads button requests a rewarded video, and the result comes back
 * through OnRewarded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class BankWnd : GuiScreen, IPurchaseScreen
{
    CrystallInap[] _items;
    FlyBezierItem _fly;
    CrystalResItem _crystal;
    bool _isFly = false;

    /// <summary>
    /// Clones of the template fly icon, reused across purchases.
    /// </summary>
    readonly List<FlyBezierItem> _pool = new List<FlyBezierItem>();

    protected override void OnLoad()
    {
        base.OnLoad();
        _items = GetComponentsInChildren<CrystallInap>();
        _fly = GetChild<FlyBezierItem>("fly");
        _crystal = GetChild<CrystalResItem>("btn_crystal");
    }

    protected override void OnShow()
    {
        base.OnShow();
        _fly.Visible = false;
        new AE_OpenShop("crystals").Send();
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if(btn == "ads")
        {
            // YManager receives this object and the name of the method to call, and the result
            // arrives in OnRewarded.
            YManager.RewardShow(gameObject, nameof(OnRewarded));
        }
        else
        {
            base.OnBtnClick(btn, action);
        }
    }

    // rewared video успешно пройдена
    void OnGainVideoReward()
    {
        DataStorage.Player.GainReward(new DbResVal(DbResVal.CrystalsId, DataStorage.Contants.AdsReward), "rewardedVideo");
        Saver.DoSave();
        OnShow();
    }

    public void OnRewarded(object[] _data)
    {
        Debug.LogError("__END = " + _data[0]);
        Debug.LogError("END = " + _data[0]);
        // The first element is parsed as a bool, and only true grants the ad reward, saves and
        // refreshes the window.
        if (bool.Parse(_data[0].ToString()))
        {
            DataStorage.Player.GainReward(new DbResVal(DbResVal.CrystalsId, DataStorage.Contants.AdsReward), "rewardedVideo");
            Saver.DoSave();
            OnShow();
        }
    }

    /// <summary>
    /// Returns the first pooled icon that is not in flight, or clones the template and adds the
    /// clone to the pool.
    /// </summary>
    FlyBezierItem GetFly()
    {
        for (int i = 0; i < _pool.Count; i++)
            if (!_pool[i].IsFly)
                return _pool[i];

        FlyBezierItem fly = _fly.Clone<FlyBezierItem>(null);
        _pool.Add(fly);
        return fly;
    }

    IEnumerator FlyReward(DbResVal reward, int count, float delay, int packs)
    {
        _isFly = true;
        // Deducts the full amount, then grants it back in packs as the icons land. For example,
        // 100 crystals in 8 packs grants 12 eight times and then the remaining 4.
        DataStorage.Player.PayRes(reward.Id, reward.Count);
        reward.Count = count / packs;

        yield return new WaitForSeconds(0.9f);
        DataStorage.Player.GainReward(reward);
        for (int i = 1; i < packs; i++)
        {
            yield return new WaitForSeconds(delay);
            DataStorage.Player.GainReward(reward);
        }

        if (count - reward.Count * packs > 0)
        {
            reward.Count = count - reward.Count * packs;
            DataStorage.Player.GainReward(reward);
        }
        yield return new WaitForSeconds(0.1f);

        // Once everything is credited, any icons still flying are stopped.
        for (int i = 0; i < _pool.Count; i++)
            if (_pool[i].IsFly)
                _pool[i].Stop();
        _isFly = false;

        for (int i = 0; i < _items.Length; i++)
            _items[i].Disable = false;
    }

    public IEnumerator OnPurchase(string sku)
    {
        while (_isFly)
            yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < _items.Length; i++)
            _items[i].Disable = true;

        // The i-th item under this window uses the i-th entry of both tables, so the icon count
        // and spacing depend on the item's position.
        float[] delay = new float[] { 0.2f, 0.2f, 0.2f, 0.2f, 0.15f, 0.1f };
        int[] packs = new int[] { 1, 4, 8, 12, 20, 30 };
        for (int i = 0; i < _items.Length; i++)
            if (_items[i].Item.Sku == sku)
            {
                for (int j = 0; j < packs[i]; j++)
                {
                    FlyBezierItem fly = GetFly();

                    fly.SetStartPoint(_items[i].Self);
                    // Each icon starts j * delay later than the first, so the icons leave one
                    // after another.
                    fly.Run(j * delay[i], _crystal.GetFlyTransform());
                }

                DbResVal reward = new DbResVal(DbResVal.CrystalsId, _items[i].Item.Count);

                // The coroutine runs on DataLoader's instance, not on this window.
                DataLoader.Instance.StartCoroutine(FlyReward(reward, _items[i].Item.Count, delay[i], packs[i]));
                break;
            }
    }
}
