/*
 * Lives shop window. It shows how many hearts are missing and what they cost in crystals, buys
 * them with crystals, and sends a heart icon flying to the heart counter after a store purchase.
 * OnShow recomputes every figure from player data, and the ask button calls it again after
 * changing state. A single fly icon is shared, so OnPurchase waits until the icon has landed
 * before reusing it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class BuyHeartsWnd : GuiScreen, IPurchaseScreen
{
    [SerializeField] GameObject _buyHeartsItem;
    InappButton[] _items;
    HeartResItem _hearts;
    TimerText _infHeartTime0;
    TimerText _infHeartTime1;
    Text _heartsCount;
    Text _buyPrice;
    FlyBezierItem _fly;
    Image _flyIcon;

    protected override void OnLoad()
    {
        base.OnLoad();
        _infHeartTime0 = GetChild<TimerText>("txt_heart_time_limit0");
        _infHeartTime1 = GetChild<TimerText>("txt_heart_time_limit1");
        _heartsCount = GetChild<Text>("txt_heart_count");
        _buyPrice = GetChild<Text>("txt_buy_price");
        _hearts = GetChild<HeartResItem>("btn_heart");
        _fly = GetChild<FlyBezierItem>("fly");
        _flyIcon = _fly.GetChild<Image>("icon_fly");
        _items = GetComponentsInChildren<InappButton>();
    }

    protected override void OnShow()
    {
        base.OnShow();
        _infHeartTime0.Value = DataStorage.Bank.Items.Find(x => x.Sku == "unlim_hearts0").Count;
        _infHeartTime1.Value = DataStorage.Bank.Items.Find(x => x.Sku == "unlim_hearts1").Count;
        // Missing hearts are the startup count minus the hearts held. With 5 at startup and 2
        // held, the text reads +3 and the price is 3 times OneHeartPrice.
        _heartsCount.text = "+" + (DataStorage.Contants.StartupHearts - DataStorage.Player.Hearts);
        _buyPrice.text = ( (DataStorage.Contants.StartupHearts - DataStorage.Player.Hearts) * DataStorage.Contants.OneHeartPrice ).ToString();
        // The buy row is hidden when nothing is missing.
        _buyHeartsItem.SetActive(DataStorage.Contants.StartupHearts - DataStorage.Player.Hearts > 0);
        _fly.Visible = false;
        new AE_OpenShop("lives").Send();
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if(btn == "btn_ask_logined")
        {
            // Sets the ask timer to 5 * 60 past the current Helper.TimeStamp.
            DataStorage.Player.AskHeartsTimer = Helper.TimeStamp + 5 * 60;
            Saver.DoSave();
            OnShow();
        }
        else if (btn == "item_buy")
        {
            int needHearts = DataStorage.Contants.StartupHearts - DataStorage.Player.Hearts;
            int price = needHearts * DataStorage.Contants.OneHeartPrice;
            // When PayRes returns false, the player is sent to the bank screen that matches the
            // current context: "bank_game" inside GameContext, otherwise "bank".
            if (DataStorage.Player.PayRes(DbResVal.CrystalsId, price, "buyHearts"))
            {
                DataStorage.Player.Hearts = DataStorage.Contants.StartupHearts;
                // The restore timer is cleared because hearts are now full.
                DataStorage.Player.HeartRestoreTimer = 0;
                Saver.DoSave();
                new AE_BuyHearts(needHearts).Send();

                Manager.MoveScreenBack();
            }
            else if (Manager is GameContext)
                SwitchScreen("bank_game");
            else
                SwitchScreen("bank");
        }
        else
            base.OnBtnClick(btn, action);
    }

    public IEnumerator OnPurchase(string sku)
    {
        while (_fly.IsFly)
            yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < _items.Length; i++)
            if (_items[i].Sku == sku)
            {
                _fly.SetStartPoint(_items[i].Self);
                _fly.Visible = true;
                _fly.Run(0, _hearts.GetFlyTransform());
                // The flying icon takes the sprite of the bought item's "heart" image.
                _flyIcon.sprite = _items[i].GetChild<Image>("heart").sprite;
                break;
            }
    }
}
