/*
 * Tutorial step that, on start, replaces the screen manager's valid touch names with its "Names"
 * array, or with null when that key is absent.
 */
using utils;
using System.Collections.Generic;

class TutorValidTouch : TutorAction
{
	private readonly List<string> _names;


	public TutorValidTouch(JSONNode node)
	{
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
		ScreenManager.ValidTouch = _names;
	}
}
