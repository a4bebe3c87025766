/*
 * Describes a named key frame range of an animation in seconds and fires its events as playback
 * time passes. Renew refills a working copy of the events, and Evaluate uses that copy up, so
 * Renew must run before each playback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MyAnimationSegment
{
	public string name;
	public int startKeyFrame;
	public int endKeyFrame;
	public float length;
	public float startTime;
	public float endTime;
	public List<MyAnimationEvent> events = new List<MyAnimationEvent>();
	public List<MyAnimationEvent> eventsCash = new List<MyAnimationEvent>();
	public MyAnimationSegment(string _name, int _startKeyFrame, int _endKeyFrame, int frameRate)
	{
		name = _name;
		startKeyFrame = _startKeyFrame;
		endKeyFrame = _endKeyFrame;
		// Frames 30 to 90 at 30 fps give a length of 2 s, a start of 1 s and an end of 3 s.
		length = (float)(_endKeyFrame - _startKeyFrame) / (float)frameRate;
		startTime = (float)_startKeyFrame / (float)frameRate;
		endTime = (float)_endKeyFrame / (float)frameRate;
	}
	public void Renew()
	{
		eventsCash = new List<MyAnimationEvent>();
		events.ForEach(delegate(MyAnimationEvent evnt)
		{
			eventsCash.Add(evnt.Clone());
		});
	}
	public void Evaluate(float time, GameObject gameObject)
	{
		if (eventsCash.Count == 0)
		{
			return;
		}
		// Event times count from the segment start. Only the first entry is checked, so at most
		// one event fires per call.
		if (eventsCash[0].time <= time - startTime)
		{
			gameObject.SendMessage(eventsCash[0].functionName, eventsCash[0].parametr, SendMessageOptions.DontRequireReceiver);
			eventsCash.RemoveAt(0);
		}
	}
}
