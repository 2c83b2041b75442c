/*
 * Tutorial step that is finished whenever the current screen's name equals "Screen"; with no
 * manager or no current screen it stays unfinished.
 */
using utils;

class TutorWaitScreen : TutorAction
{
	private readonly string _name;

	public TutorWaitScreen(JSONNode node)
	{
		_name = node.GetKey("Screen", string.Empty);
	}

	public override bool IsFinished()
	{
		if(ScreenManager.CurManager != null && ScreenManager.CurManager.CurScreen != null)
		{
			return ScreenManager.CurManager.CurScreen.name == _name;
		}
		return false;
	}
}
