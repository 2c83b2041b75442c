/// <summary>
/// Shown when no hearts are left, and it closes itself as soon as a heart or infinite hearts become
/// available. With the "lost" tag it restarts the level at that point. Any button other than buy
/// returns to the menu or the challenge scene.
/// </summary>
internal class NullHearts : GuiScreen
{
	protected override void OnShow()
	{
		base.OnShow();
		if (DataStorage.Player.InfHeartTimer > (long)Helper.TimeStamp || DataStorage.Player.Hearts > 0)
		{
			if (ShowTag == "lost")
			{
				DataStorage.Player.PayHeart();
				GameData.IncTryCount();
				GameData.Restart();
				LoaderContext.SwitchScene("game");
			}
			else
			{
				Manager.MoveScreenBack(string.Empty);
			}
		}
	}

	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn != "btn_buy" && ShowTag == "lost")
		{
			LoaderContext.SwitchScene((!GameData.Level.IsChallenge) ? "menu" : "challenge");
		}
		else
		{
			base.OnBtnClick(btn, action);
		}
	}
}
