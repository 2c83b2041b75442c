/*
 * Tutorial step that waits until it receives the OnVictory tutor event; any other event leaves it
 * unfinished.
 */
using utils;

class TutorWaitM3Win : TutorAction
{
    private bool _isFinished;

    public TutorWaitM3Win(JSONNode node)
	{
	}

	public override bool IsFinished()
	{
		return _isFinished;
	}


    public override void OnEvent(TutorEvent evnt)
    {
		base.OnEvent(evnt);		
        if (evnt == TutorEvent.OnVictory)
        {
            _isFinished = true;
        }
    }
}
