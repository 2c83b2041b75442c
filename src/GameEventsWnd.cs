/*
 * Lists the valid game events and opens the promotions screen for the one whose info is tapped.
 * OnShow counts the valid events first, sizes the pool to that count, then fills the items in
 * order. Invalid events are skipped without leaving gaps.
 */
using System.Collections.Generic;
using UnityEngine.Events;

class GameEventsWnd : GuiScreen
{
	GameEventItem _sample;
	readonly List<GameEventItem> _pool = new List<GameEventItem>();

	protected override void OnLoad()
	{
		base.OnLoad();

		_sample = GetChild<GameEventItem>("item");
	}

	protected override void OnShow()
	{
		base.OnShow();

		var cnt = 0;
		var events = GameEventsManager.Instance.GetEvents();
		for (var i = 0; i < events.Count; ++i)
			if (events[i].IsValid)
				++cnt;

		// OnCreateItem is passed to ResizePool, so each item the pool creates gets the info
		// handler hooked up.
		Helper.ResizePool(_pool, _sample, cnt, OnCreateItem);

		// j indexes the pool separately from i, which walks all events including invalid ones.
		var j = 0;
		for (var i = 0; i < events.Count; ++i)
			if (events[i].IsValid)
			{
				_pool[j].Setup(events[i]);
				++j;
			}
	}

	void OnCreateItem(GameEventItem item)
	{
		item.OnInfo += OnInfo;
	}

	void OnInfo(GameEventItem item)
	{
		// The event's Uid is added to the screen name of the promotions screen.
		SwitchScreen("promotions  " + item.Event.Uid);
	}
}
