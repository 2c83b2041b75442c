/*
 * Tutorial step that switches the current screen manager to the screen named in its "Screen" key
 * when started.
 */
using utils;
using UnityEngine;

class TutorShowScreen : TutorAction
{
    private string _screen;

    public TutorShowScreen(JSONNode node)
    {
        _screen = node.GetKey("Screen", string.Empty);
    }


    public override void DoStart()
    {
		base.DoStart();		
		ScreenManager.CurManager.SwitchScreen(_screen);
	}
}
