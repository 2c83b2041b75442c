/// <summary>
/// The exit button quits the application; other clicks go to the base handler.
/// </summary>
class ExitWnd : GuiScreen
{
	protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "btn_exit")
		{
			Helper.Quit();
		}
		else base.OnBtnClick(btn, action);
	}
}
