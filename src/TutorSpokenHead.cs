/*
 * Tutorial step that shows the Match3TutorWnd tutor window with text, a bubble position and
 * optionally an arrow highlighting a named object. On start it may replace the valid touch names
 * and then sets up the window. The "_book_" screen name aims the highlight at the book's current
 * page and scales the arrow. With both an arrow and a screen set, the step finishes only when
 * OnValidTouched is called. Otherwise IsFinished finishes it on a left mouse button release.
 * Either way, the highlight and the window are hidden on finish.
 */
using utils;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

class TutorSpokenHead : TutorAction
{
    private readonly string _arrow;
    private readonly string _text;
    private readonly string _screen;
    private readonly int _arrowSide;
    private readonly Vector2 _arrowOffset;
    private readonly Vector2 _bubblePos;
    private Match3TutorWnd _wnd;
    private bool _isFinished;
	private readonly List<string> _names;


	public TutorSpokenHead(JSONNode node)
    {
        _arrow = node.GetKey("Arrow", string.Empty);
        _text = node.GetKey("Text", string.Empty);
        _screen = node.GetKey("Screen", string.Empty);
        _arrowSide = node.GetInt("ArrowSide", 0);
        _arrowOffset = node.GetVector("ArrowOffset", Vector3.zero);
        _bubblePos = node.GetVector("BubblePos", Vector3.zero);
		// With no "Names" key, _names stays null and DoStart leaves the current valid touch list
		// untouched; a present array replaces that list.
		if(node["Names"] == null)
		{
			_names = null;
		}
		else
		{
			_names = new List<string>();
			JSONArray arr = node.GetArray("Names");
			for(int i = 0; i < arr.Count; ++i)
			{
				_names.Add((string)arr[i]);
			}
		}
    }


    public override void DoStart()
    {
		base.DoStart();		
		if(_names != null)
		{
			ScreenManager.ValidTouch = _names;
		}
		_wnd = ScreenManager.CurManager.GetScreen<Match3TutorWnd>();
        _wnd.Show(false, false);
        _wnd.Setup(_text, null, -1);
        if (!string.IsNullOrEmpty(_arrow) && !string.IsNullOrEmpty(_screen))
        {
            if (_screen == "_book_")
            {
                _wnd.HighlightMap(_arrow, MenuContext.Book.GetPage(), _arrowOffset, _arrowSide);
                _wnd.ScaleArrow(15);
            }
            else
            {
                _wnd.HighlightMap(_arrow, ScreenManager.CurManager.GetScreen(_screen), _arrowOffset, _arrowSide);
            }
        }
        _wnd.SetBubblePos(_bubblePos);
    }


    public override bool IsFinished()
    {
        // The click check happens here, so it depends on IsFinished being polled each frame;
        // GetMouseButtonUp is true only in the frame the button is released.
        if (string.IsNullOrEmpty(_arrow) || string.IsNullOrEmpty(_screen))
        {
            _isFinished = Input.GetMouseButtonUp(0);
            if(_isFinished)
            {
                _wnd.HideHighlight();
                _wnd.Visible = false;
                _isFinished = true;
            }
        }
        return _isFinished;
    }


    /// <summary>
    /// This path hides the window and finishes whether or not an arrow was configured.
    /// </summary>
    public override void OnValidTouched(string objName)
    {
		base.OnValidTouched(objName);		
        _wnd.HideHighlight();
        _wnd.Visible = false;
        _isFinished = true;
    }
}
