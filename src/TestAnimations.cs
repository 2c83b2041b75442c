/*
 * Lists every clip state of the Animation component as a button; clicking one crossfades to that
 * clip over 0.2 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestAnimations : MonoBehaviour
{
	private List<string> _clips;
	private Animation _animation;
    void Start()
    {
        _animation = GetComponent<Animation>();
	    _clips = new List<string>();
	    foreach (AnimationState state in _animation)
	    {
		    _clips.Add(state.name);
	    }
	}

	void OnGUI()
	{
		for (var i = 0; i < _clips.Count; i++)
		{
			// Buttons stack 25 pixels apart, starting at y=20.
			if (GUI.Button(new Rect(20,25 * i + 20,200,25),_clips[i]))
			{
				_animation.CrossFade(_clips[i],0.2f);
			}
		}
	}
}
