/*
 * Tutorial step that reads a "Key" value from its JSON node and, when started, only logs it as a
 * warning.
 */
using utils;
using UnityEngine;

class TutorAnalyticAction : TutorAction
{
	private readonly string _key;

    public TutorAnalyticAction(JSONNode node)
	{
		_key = node.GetKey("Key", string.Empty);
	}


	public override void DoStart()
	{
        base.DoStart();
        Debug.LogWarning("AnalyticAction := " + _key);
    }
}
