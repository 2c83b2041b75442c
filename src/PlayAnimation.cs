/*
 * Plays a named clip on the attached Animation, and does nothing when none is attached.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour
{
	//-------------------------------------------------------------------------
	public void Play(string clipName)
	{
		Animation anim = GetComponent<Animation>();
		if(! anim) return;

		anim.Play(clipName);
	}
}
