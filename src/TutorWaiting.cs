/*
 * Tutorial step that counts its "Timer" seconds (default 999) down by frame time and finishes once
 * the value drops below zero.
 */
using utils;
using UnityEngine;

class TutorWaiting : TutorAction
{
    private float _timer;

    public TutorWaiting(JSONNode node)
	{
		_timer = node.GetFloat("Timer", 999.0f);
	}


	public override void DoUpdate()
	{
		base.DoUpdate();
		_timer -= Time.deltaTime;
    }


	public override bool IsFinished()
	{
		if(_timer < 0)
		{
			return true;
		}
		return false;
	}
}
