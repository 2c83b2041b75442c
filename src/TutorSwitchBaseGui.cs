/*
 * Tutorial step that moves the screen manager back to a screen, "farm" by default.
 */
using utils;

class TutorSwitchBaseGui : TutorAction
{
	private readonly string _gui;	

	public TutorSwitchBaseGui(JSONNode node)
	{
		_gui = node.GetKey("Screen", "farm");		
	}


	public override void DoStart()
	{
        ScreenManager.CurManager.MoveScreenBack(_gui);
	}
}
