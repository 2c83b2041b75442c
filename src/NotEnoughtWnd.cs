/*
 * Shows the shortage node named by ShowTag and remembers the crystal or coin count on first show;
 * a later show that finds the count grown resets and moves back a screen. Buy opens the market at
 * ShowTag when ShowParam is 0, otherwise moves back and scrolls the existing MarketWnd there.
 */
using UnityEngine.Events;

class NotEnoughtWnd : GuiScreen
{
	int _oldCount = -1;

	protected override void OnShow()
	{
		base.OnShow();
		HideNodes();
		ShowNode(ShowTag);
		int count = -1;
		if (ShowTag == "crystal")
		{
			count = DataStorage.Player.GetRes(ResId.Crystals).Count;
		}
		else if (ShowTag == "coin")
		{
			count = DataStorage.Player.GetRes(ResId.Coin).Count;
		}
		if (_oldCount < 0)
		{
			_oldCount = count;
		}
		else
		{
			if (_oldCount < count)
			{
				_oldCount = -1;
				Manager.MoveScreenBack();
			}
		}
	}
	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "buy")
		{
			if (ShowParam == 0)
			{
				Manager.SwitchScreen("market " + ShowTag);
			}
			else
			{
				_oldCount = -1;
				DelayedMoveBack(()=>
				{
					var marktWnd = ScreenManager.CurManager.GetScreen<MarketWnd>();
					marktWnd.ScrollTo(ShowTag);
				});
			}
		}
		else
		{
			_oldCount = -1;
			base.OnBtnClick(btn, action);
		}
	}
}
