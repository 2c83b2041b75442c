/*
 * Detail and purchase screen for the magic-shop item chosen by ShowTag. OnShow hides the buy
 * button once a nonzero Limit is reached and shows the resource or chest description. Buying pays
 * crystals and records the purchase. A resource is then granted and shown with pooled flying
 * icons. A chest plays an animation and opens the chest child node, which later calls Return.
 * Failed payment switches to the bank screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class MagicShopSelectPopup : GuiScreen
{
    private ShopItem _item;
    private Text _desc;
    private Button _btnBuy;
    private FlyBezierItem _fly;
    private Transform _mana;
    private Transform _pers;
    private Animation _anims;
    private DbMagicShopItem _what;

    /// <summary>
    /// Reusable fly icons: GetFly returns the first one not flying, or clones _fly and keeps the
    /// clone.
    /// </summary>
    private readonly List<FlyBezierItem> _pool = new List<FlyBezierItem>();

    protected override void OnLoad()
    {
        base.OnLoad();
        _item = GetChild<ShopItem>("item");
        _desc = GetChild<Text>("txt_desc");
        _btnBuy = GetChild<Button>("btn_buy");
        _fly = GetChild<FlyBezierItem>("fly");
        _mana = GetChild<ManaResItem>("mana").GetChild<Image>("pic").transform;
        _pers = GetChild<HelperItem>("btn_main_hero").GetChild<Image>("helper_icon").transform;
        _anims = GetChild<Animation>("anim_buy_items");
        // Subscribed once at load, so the item widget's own buy action and btn_buy both end in
        // OnBuy.
        _item.OnBuy += OnBuy;
    }

    protected override void OnShow()
    {
        base.OnShow();

        _what = DataStorage.MagicShop.Items.Find(x => x.ReadableId == ShowTag);

        // A Limit of 0 means no cap. With Limit 3 and 3 recorded purchases, the button is hidden.
        _btnBuy.gameObject.SetActive(_what.Limit == 0 || DataStorage.Player.GetShopItemCount(_what.ReadableId) < _what.Limit);
        _item.Setup(!_btnBuy.gameObject.activeSelf, _what);
        if(!string.IsNullOrEmpty(_what.Resource))
        {
            var res = DataStorage.GetResource(_what.Resource);
            _desc.text = Lang.Get(res.Desc);
        }
        else
        {
            var dt = DataStorage.GetDropTable(_what.Chest);
            _desc.text = Lang.Get(dt.Desc);
        }

        _anims.Play("reward_idle");
        _fly.Visible = false;
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if(btn == "btn_buy") OnBuy(null);
        else base.OnBtnClick(btn, action);
    }

    public void Return()
    {
        _anims.Play("reward_take");
    }

    private FlyBezierItem GetFly()
    {
        for(int i = 0; i < _pool.Count; i++)
            if(!_pool[i].IsFly) return _pool[i];

        var fly = _fly.Clone<FlyBezierItem>();
        _pool.Add(fly);
        return fly;
    }

    private void OnBuy(ShopItem item)
    {
        ShowNode("node_select " + _what.ReadableId);

        if(DataStorage.Player.PayRes(DbResVal.CrystalsId, _what.CrystalPrice, "magicShop"))
        {
            DataStorage.Player.IncShopItemCount(_what.ReadableId);
            if(!string.IsNullOrEmpty(_what.Resource))
            {
                var dt = DataStorage.GetResource(_what.Resource);
                var reward = new DbResVal(dt.Id, _what.Count);
                DataStorage.Player.GainReward(reward, "magicShopItem");
                Saver.DoSave();
                AnalyticsManager.SendShopBuy(_what.ReadableId);
                // Running OnShow again refreshes the button and the item after the purchase count
                // went up.
                OnShow();
                var res = DataStorage.GetResource("mana_potion");
                for(int i = 0; i < _what.Count; i++)
                {
                    var fly = GetFly();
                    fly.Object.GetComponent<Image>().sprite = ResStorage.GetSprite(dt.Icon);
                    // Icons start 0.2 s apart. Mana potions fly to the mana counter; anything else
                    // flies to the hero icon.
                    fly.Run(i * 0.2f, res.Id == dt.Id ? _mana : _pers);
                }

                if(res.Id == dt.Id) StartCoroutine(FlyReward(reward, _what.Count));
            }
            else
            {
                _anims.Play("reward_show");
                // Passes 85% of the show clip's length, in milliseconds, as the chest popup's
                // start delay. For example, a 2 s clip gives 1700.
                ShowNode("node_chest " + ShowTag + " " + Mathf.RoundToInt(_anims["reward_show"].length * 850));
            }

        }
        else SwitchScreen("bank");
    }

    public Transform ManaFlyTarget => _mana;

    public Transform PartsFlyTarget => _pers;

    /// <summary>
    /// Takes back the grant just made, then gives it again one unit at a time, so the mana counter
    /// rises as icons land. For example, Count 3 adds single units at 0.5, 0.7 and 0.9 s.
    /// </summary>
    private IEnumerator FlyReward(DbResVal reward, int count)
    {
        DataStorage.Player.PayRes(reward.Id, reward.Count, string.Empty);

        reward.Count = 1;
        yield return new WaitForSeconds(0.5f);
        DataStorage.Player.GainReward(reward, "magicShopItem");

        for(int i = 1; i < count; i++)
        {
            yield return new WaitForSeconds(0.2f);
            DataStorage.Player.GainReward(reward, "magicShopItem");
        }
    }
}
