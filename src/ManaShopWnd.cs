/*
 * Mana potion shop whose purchase plays a fly-in effect. OnPurchase waits for any running effect,
 * disables every offer and launches one flying icon per potion toward the mana counter. It then
 * starts FlyReward, which removes the amount and re-adds it one unit at a time as icons land. The
 * _isFly flag keeps these sequences from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class ManaShopWnd : GuiScreen, IPurchaseScreen
{
    private ManaInap[] _items;

    private FlyBezierItem _fly;
    private ManaResItem _mana;
    private bool _isFly;

    private readonly List<FlyBezierItem> _pool = new List<FlyBezierItem>();

    protected override void OnLoad()
    {
        base.OnLoad();
        _items = GetComponentsInChildren<ManaInap>();
        _fly = GetChild<FlyBezierItem>("fly");
        _mana = GetChild<ManaResItem>("mana");
    }

    protected override void OnShow()
    {
        base.OnShow();
        _fly.Visible = false;
        new AE_OpenShop("mana").Send();
    }

    private FlyBezierItem GetFly()
    {
        // Idle flyers are reused; the template is cloned only when every pooled flyer is in
        // flight.
        for (var i = 0; i < _pool.Count; i++)
            if (!_pool[i].IsFly)
                return _pool[i];
        var res = _fly.Clone();
        _pool.Add(res);
        return res;
    }

    private IEnumerator FlyReward(DbResVal reward, int count)
    {
        _isFly = true;
        // The whole amount is removed, then the value is set to one unit so the counter climbs
        // once per icon. With 3 potions it drops by 3, then gains 1 at 0.9 s, 1.1 s and 1.3 s,
        // matching launches staggered 0.2 s apart.
        DataStorage.Player.PayRes(reward.Id, reward.Count);
        reward.Count = 1;
        yield return new WaitForSeconds(0.9f);

        DataStorage.Player.GainReward(reward);
        for (var i = 1; i < count; ++i)
        {
            yield return new WaitForSeconds(0.2f);
            DataStorage.Player.GainReward(reward);
        }

        yield return new WaitForSeconds(0.1f);
        for (var i = 0; i < _pool.Count; i++)
            if (_pool[i].IsFly)
                _pool[i].Stop();
        _isFly = false;
        // Offers are re-enabled only after every flyer has stopped.
        for (var i = 0; i < _items.Length; i++)
            _items[i].Disable = false;
    }

    public IEnumerator OnPurchase(string sku)
    {
        while (_isFly)
            yield return new WaitForSeconds(0.1f);
        for (var i = 0; i < _items.Length; i++)
            _items[i].Disable = true;

        for (var i = 0; i < _items.Length; i++)
        {
            if (_items[i].Item.Sku != sku) continue;
            for (var j = 0; j < _items[i].Item.Count; j++)
            {
                var fly = GetFly();
                fly.SetStartPoint(_items[i].Self);
                fly.Run(j * 0.2f, _mana.GetFlyTransform());
            }

            var res = DataStorage.GetResource("mana_potion");
            var rv = new DbResVal(res.Id, _items[i].Item.Count);
            // The coroutine runs on the DataLoader instance rather than on this screen.
            DataLoader.Instance.StartCoroutine(FlyReward(rv, _items[i].Item.Count));
            break;
        }
    }
}
