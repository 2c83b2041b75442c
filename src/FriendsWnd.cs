/*
 * Lists the Facebook friends held by FacebookData, after sorting them on each show, with one
 * pooled item per user. The invite button sends a Facebook app request with a localized invitation
 * text. Every other button goes to the base handler.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

class FriendsWnd : GuiScreen
{
	FriendItem _sample;
	readonly List<FriendItem> _pool = new List<FriendItem>();

	protected override void OnLoad()
	{
		base.OnLoad();

		_sample = GetChild<FriendItem>("btn_friend");
	}

	protected override void OnShow()
	{
		base.OnShow();

		// Sorting runs before GetUsers, so the pooled items are filled in sorted order.
		FacebookData.DoSort();

		var users = FacebookData.GetUsers();
		
		Helper.ResizePool(_pool, _sample, users.Count);

		for (var i = 0; i < users.Count; ++i)
			_pool[i].Setup(users[i]);
	}

	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "btn_invite")
		{
			FB.AppRequest(Lang.Get("invitation_new_player"), null, null, null, default(int?), string.Empty, "Magic Book", null);
		}
		else
			base.OnBtnClick(btn, action);
	}
}
