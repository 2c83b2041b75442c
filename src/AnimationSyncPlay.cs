/*
 * Pairs trigger clips with body clips on a legacy Animation. At startup each body clip is added on
 * layer 2, and an event at the start of its trigger clip calls OnPlayClip. That call starts the
 * body clip and copies the trigger's normalized time onto it, so both clips run in step.
 */
using System.Collections.Generic;
using UnityEngine;


public class AnimationSyncPlay : MonoBehaviour
{
	//-------------------------------------------------------------------------
	private Animation _anim;
	public List<ClipPair> clips;

	//-------------------------------------------------------------------------
	#region internal
	[System.Serializable]
	public class ClipPair
	{
		public AnimationClip trigger;
		public AnimationClip body;
	}
	#endregion

	//-------------------------------------------------------------------------
	void Start()
	{
		_anim = GetComponent<Animation>();

		for(int i = 0; i < clips.Count; i++)
		{
			clips[i].body.legacy = true;
			_anim.AddClip(clips[i].body, clips[i].body.name);
			_anim[clips[i].body.name].layer = 2;

			AnimationEvent animEvt = new AnimationEvent();
			animEvt.time = 0.0f;
			animEvt.functionName = "OnPlayClip";
			animEvt.stringParameter = clips[i].body.name;

			// The trigger clip must already be on the Animation component, because it is looked up
			// here by name.
			_anim.GetClip(clips[i].trigger.name).AddEvent(animEvt);
		}
	}

	//-------------------------------------------------------------------------
	public void OnPlayClip(string s)
	{
		_anim.Play(s);

		for(int i = 0; i < clips.Count; i++)
		{
			if(clips[i].body.name == s)
			{
				_anim[s].normalizedTime = _anim[clips[i].trigger.name].normalizedTime;
				break;
			}
		}
	}
}
