/*
 * On a completed purchase, fills a fixed five-item reward list, steps back from this screen and
 * waits 0.2 seconds, then opens the chest reward screen with source "chest_auction" and raises a
 * purchase event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class ChestRewardInfoWnd : GuiScreen, IPurchaseScreen
{
	public IEnumerator OnPurchase(string sku)
	{
		ChestRewardOpenWnd.Rewards = new DbResVal[]
	   {
			new DbResVal(ResId.Swap, 3),
			new DbResVal(ResId.Hammer, 5),
			new DbResVal(ResId.DragonTicket, 20),
			new DbResVal(ResId.Crystals, 600),
			new DbResVal(ResId.Coin, 2000)
		};
		this.DelayedMoveBack(null);
		yield return new WaitForSeconds(0.2f);
		ChestRewardOpenWnd.RewardSource = "chest_auction";
		this.SwitchScreen("chest_reward_open static");
		EventsManager.Instance.Invoke(3, "purchase", 0, null);
		yield break;
	}
}
