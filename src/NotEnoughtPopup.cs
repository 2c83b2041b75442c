/*
 * Shows the node named by ShowTag; its buy button scrolls the parent MarketWnd to that section,
 * then calls DelayedHideNode.
 */
using UnityEngine;
using UnityEngine.Events;

class NotEnoughtPopup : GuiScreen
{
	protected override void OnShow()
	{
		base.OnShow();
		HideNodes();
		ShowNode(ShowTag);
	}
	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "buy")
		{
			((MarketWnd)Parent).ScrollTo(ShowTag);
			DelayedHideNode();
		}
		else
		{
			base.OnBtnClick(btn, action);
		}
	}
}
