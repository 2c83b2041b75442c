/*
 * Adds animation events at runtime. For each entry, the normalized time is scaled by the clip
 * length, and an event calling funcName is attached to the clip of the same name on this object's
 * Animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class BookEvent
{
	public AnimationClip clip;
	public float normTime;
	public string funcName;
}

public class SetAnimationEvents : MonoBehaviour
{
	public List<BookEvent> evts;

	private void Awake()
	{
		var animation = GetComponent<Animation>();
		for (int i = 0; i < evts.Count; i++)
		{
			AnimationEvent animationEvent = new AnimationEvent();
			// A normTime of 0.5 on a 2-second clip fires at 1 second.
			float time = evts[i].normTime * evts[i].clip.length;
			animationEvent.time = time;
			animationEvent.functionName = evts[i].funcName;
			animation.GetClip(evts[i].clip.name).AddEvent(animationEvent);
		}
	}

	private void Start()
	{
	}
}
