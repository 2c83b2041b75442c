/*
 * Shows the coffee-cup subscription offer. The caption switches to bought text while the
 * subscription is active, and a timer shows its remaining seconds. Update refreshes the timer
 * every frame and reruns Setup once the subscription lapses, which hides the timer. A purchase
 * also just reruns Setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;

class ShopCupWnd : MarketScrollData, IPurchaseScreen
{
    private Text _caption;
    private TimerText _timer;

    protected override void OnAwake()
    {
        base.OnAwake();
        _caption = GetChild<Text>("txt_caption_cup");
        _timer = GetChild<TimerText>("txt_timer");
    }

    public void Setup()
    {
        bool coffeeCup = InappManager.HaveCoffeeCup();
        _caption.text = Lang.Get(coffeeCup ? "txt_bought" : "txt_item_mounth");
        _timer.Visible = coffeeCup;
        if (coffeeCup)
        {
            SubscriptionInfo cup = InappManager.Instance.GetSubscription(Inapps.cup_of_coffee.ToString());
            // Remaining time is truncated to whole seconds for the timer.
            _timer.Setup((long)cup.getRemainingTime().TotalSeconds);
        }
    }

    void Update()
    {
        if (_timer.Visible)
        {
            if (!InappManager.HaveCoffeeCup())
            {
                Setup();
                return;
            }
            SubscriptionInfo cup = InappManager.Instance.GetSubscription(Inapps.cup_of_coffee.ToString());
            _timer.ValueLong = (long)cup.getRemainingTime().TotalSeconds;
        }
    }

    public IEnumerator OnPurchase(string sku)
    {
        Setup();
        yield return null;
    }
}
