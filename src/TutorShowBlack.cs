/*
 * Tutorial step that, on start, finds the screen named by "Screen" and shows or hides its
 * TutorBlack overlay according to "Show".
 */
using utils;

class TutorShowBlack : TutorAction
{
    private string _screen;
    private bool _show;


    public TutorShowBlack(JSONNode node)
    {
        _screen = node.GetKey("Screen", string.Empty);
        _show = node.GetBool("Show", false);
    }


    public override void DoStart()
    {
		base.DoStart();		
        ScreenManager.CurManager.GetScreen(_screen).GetComponent<TutorBlack>().Show(_show);
    }
}
