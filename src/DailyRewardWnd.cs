/*
 * Lists the daily rewards and scrolls the row toward the next one the player can claim. OnShow
 * sizes the pool to the reward table and passes each item its index and the next reward index.
 * ShowItem then turns that index into a horizontal scroll position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class DailyRewardWnd : GuiScreen
{
	DailyRewardItem _sample;
	readonly List<DailyRewardItem> _pool = new List<DailyRewardItem>(35);
	GridLayoutGroup _grid;
	ScrollRect _scroller;

	protected override void OnLoad()
	{
		base.OnLoad();

		_sample = GetChild<DailyRewardItem>("item");
		_grid = GetChild<GridLayoutGroup>("content");
		_scroller = GetChild<ScrollRect>("scroller");
	}

	protected override void OnShow()
	{
		base.OnShow();

		Helper.ResizePool(_pool, _sample, DataStorage.Daily.Items.Count);

		for (var i = 0; i < DataStorage.Daily.Items.Count; ++i)
			_pool[i].Setup(DataStorage.Daily.Items[i].Reward, i, DataStorage.Player.NextDailyReward);

		ShowItem(DataStorage.Player.NextDailyReward);
	}

	void ShowItem(int idx)
	{
		// Width of one grid step: the cell plus the spacing.
		var cw = _grid.cellSize.x + _grid.spacing.x;
		var rt = _grid.transform.parent.GetComponent<RectTransform>();
		// How many cells fit in half of the visible area. Items up to this index need no
		// scrolling.
		var ch = rt.rect.width * 0.5f / cw;
		var pos = 0f;
		if (idx > ch)
		{
			// For example, with cells 100 wide and spacing 20, cw is 120. A 600-wide view gives ch
			// = 2.5. For index 10 of 30 items, pos = (10 - 2.5 + 0.5) / (30 - 5) = 0.32. Only
			// negative results are clamped.
			pos = (float)(idx - ch + 0.5) / (DataStorage.Daily.Items.Count - ch * 2f);
			if (pos < 0)
				pos = 0;
		}

		_scroller.horizontalNormalizedPosition = pos;
	}
}
