/*
 * Tutorial step that opens the "talking_head" StoryWnd with left and right character names,
 * localized texts and emotions (default "Calm"). The window calls back OnNextClick, which finishes
 * the step.
 */
using utils;
using System;
using UnityEngine;
using UnityEngine.Events;

class TutorStory : TutorAction
{
	private readonly string _persLeft;
	private readonly string _textLeft;
	private readonly string _emoLeft;
	private readonly string _persRight;
	private readonly string _textRight;
	private readonly string _emoRight;
	private StoryWnd _wnd;
	private bool _isFinished;

	public TutorStory(JSONNode node)
	{
		_persLeft = node.GetKey("PersLeft", string.Empty);
		_textLeft = node.GetKey("TextLeft", string.Empty);
        _emoLeft = node.GetKey("EmoLeft", "Calm");
		_persRight = node.GetKey("PersRight", string.Empty);
		_textRight = node.GetKey("TextRight", string.Empty);
        _emoRight = node.GetKey("EmoRight", "Calm");
	}


	public override void DoStart()
	{
		base.DoStart();		
		_wnd = (StoryWnd)ScreenManager.CurManager.GetScreen("talking_head");
		_wnd.Setup(_persLeft, Lang.Get(_textLeft), _emoLeft, _persRight, Lang.Get(_textRight), _emoRight, OnNextClick);
		_wnd.Show(false, false);
	}


	private void OnNextClick()
	{
		_isFinished = true;
        var nextStage = Tutorial.Instance.GetNextStage();
        // The window stays visible only if the next stage is also a TutorStory, so consecutive
        // story steps reuse it; with no next stage it is hidden.
        _wnd.Visible = nextStage != null && nextStage.Action is TutorStory;
	}


	public override bool IsFinished()
	{
		return _isFinished;
	}
}
