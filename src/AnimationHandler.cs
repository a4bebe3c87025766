/*
 * Plays named time ranges (segments) of a custom keyframe timeline. Each AnimationObject drives
 * one Transform and is posed from currentTime. Play or PlayQueued picks a segment and jumps to its
 * start time. Update then advances time, poses every object, and lets the segment raise its events
 * on m_EventReceiver. Past the segment's end, Update starts the next queued segment, loops, or
 * stops and fires a one-shot callback. AddCurve, AddKeyFrames and AddSegment grow the arrays by
 * one entry, or replace an entry with the same transform or name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class AnimationHandler : MonoBehaviour
{
	// Animated objects.
	[SerializeField]
	AnimationObject[] objects = new AnimationObject[0];
	
	// Event receiver;
	[SerializeField]
	public Transform m_EventReceiver;
	
	
	[SerializeField]
	float currentTime;
	
	[SerializeField]
	int currentFrame;
	
	[SerializeField]
	int frameRate = 20;
	
	[SerializeField]
	public int framecount;
	
	[SerializeField]
	float _length;
	
	[SerializeField]
	public MyAnimationSegment[] segments = new MyAnimationSegment[0];
	
	// status
	[SerializeField]
	public bool isPlaing;
	/// <summary>
	/// True while more queued segments follow the current one.
	/// </summary>
	bool isPlaingQueue=false;
	
	
	// calback
	EventHandler callWhenFinished;
	/// <summary>
	/// The segment Update advances; null means nothing is playing.
	/// </summary>
	MyAnimationSegment plaingSegment;
	WrapMode m_CurrentWrapMode = WrapMode.Once;
    string m_CurrentClipName = string.Empty;

    Queue<MyAnimationSegment> queue = new Queue<MyAnimationSegment>();

	internal WrapMode CurrentWrapMode
	{
		get {return m_CurrentWrapMode;}
	}
  
    internal string CurrentClipName
    {
        get { return m_CurrentClipName; }
    }

	/// <summary>
	/// Converts frame to seconds and poses at once; e.g. frame 30 at 20 fps gives 1.5 s.
	/// </summary>
	public int CurrentFrame
	{
		get { return currentFrame; }
		set
		{
			currentFrame	= value; 
			currentTime =  (float)currentFrame/frameRate;
			Evaluate();
		}
	}
	
	public int FrameRate
	{
		get { return frameRate; }
		// Keeps framecount equal to length times rate; e.g. 2.5 s at 20 fps gives 50.
		set { frameRate = value; framecount = (int)(_length*frameRate); }
	}
	
	public float CurrentTime
	{
		get { return currentTime; }
		set { currentTime = value; }
	}
	
	public float Length
	{
		get { return _length; }
		set { _length = value; framecount = (int)(_length*frameRate);}
	}
	
	void Start()
	{
		currentTime = 0;
	}

    [ExecuteInEditMode]
    public void Play(string clipName)
    {
        Play(clipName, WrapMode.Once);
    }

    /// <summary>
    /// The name is resolved, and the segment renewed, when it is enqueued rather than when it
    /// plays.
    /// </summary>
    public void AddToQueue(string clipName,bool clearQueue)
    {
        if(clearQueue)
            queue.Clear();
        queue.Enqueue(GetSegmentByName(clipName));
    }

    /// <summary>
    /// Each queued segment plays once. When the last one is taken, the flag drops so Update treats
    /// its end like any single play.
    /// </summary>
    public void PlayQueued()
    {
        if (queue.Count > 0)
        {
            isPlaingQueue = true;
            isPlaing = true;

            SetPlaingSegment(queue.Dequeue(), WrapMode.Once);
            if (queue.Count == 0)
            {
                isPlaingQueue = false;
            }
            
        }
    }

	/// <summary>
	/// An unknown name stops playback; any callback set earlier stays in place.
	/// </summary>
	public void Play(string clipName, WrapMode wrapMode)
	{

		isPlaing = SetPlaingSegmentByName(clipName, wrapMode);	
	}
	
	public void Play(string clipName, WrapMode wrapMode, EventHandler _callBack)
	{
		callWhenFinished = _callBack;
		isPlaing = SetPlaingSegmentByName(clipName, wrapMode);	
	}
	
    bool SetPlaingSegment(MyAnimationSegment sement, WrapMode wrapMode)
    {
        if (sement != null)
        {
            m_CurrentWrapMode = wrapMode;
            m_CurrentClipName = sement.name;
            plaingSegment = sement;
            currentTime = sement.startTime;
            return true;
        }
        return false;

    }

	bool SetPlaingSegmentByName(string name, WrapMode wrapMode)
	{
		// Overwritten even on failure, so a missing name also drops the segment that was playing.
		plaingSegment = GetSegmentByName(name);
		
		if (plaingSegment == null)
			return false;
		
		m_CurrentWrapMode = wrapMode;
        m_CurrentClipName = name;
        currentTime = plaingSegment.startTime;
        return true;

	}
	
	/// <summary>
	/// Returns the first segment with that name after renewing it, or null if none matches.
	/// </summary>
	MyAnimationSegment GetSegmentByName(string name)
	{
        MyAnimationSegment foundedSegment = null;
		
		// find the segment of our clip
		for (int i = 0; i < segments.Length; ++i)
		{
			if (segments[i].name == name)
			{
                foundedSegment = segments[i];
				foundedSegment.Renew();
                break;
			}
		}
        return foundedSegment;
		
	}

    void Update()
    {
        if (isPlaing && plaingSegment != null)
        {
            currentTime += Time.deltaTime;

            // The end check runs before posing, so a frame past endTime is never evaluated.
            if (currentTime > plaingSegment.endTime)
            {
                // clip is finished
                if (isPlaingQueue)
                {
                    PlayQueued();
                    return;
                }

                if (m_CurrentWrapMode == WrapMode.Loop)
                {
                    currentTime = plaingSegment.startTime;
                    plaingSegment.Renew();
                }
                else
                {
                    plaingSegment = null;
                    isPlaing = false;

                    if (callWhenFinished != null)
                    {
                        // The callback fires once and is then cleared.
                        callWhenFinished(null, null);
                        callWhenFinished = null;
                    }
                }
                return;
            }
			
            Evaluate();
            if (m_EventReceiver != null)
            {
                plaingSegment.Evaluate(currentTime, m_EventReceiver.gameObject);
			}
        }
    }
	
	void Evaluate()
	{
		for (int i = 0; i < objects.Length; ++i)
		{
			objects[i].Evaluate(currentTime);
		}
	}
	
	// Add a new curve that animates a property
	public void AddCurve (Transform transform, EAnimationParametr parametr, AnimationCurve curve)
	{
		// An existing entry for the transform gets the curve; otherwise the array grows by one new
		// entry.
		for (int i = 0; i < objects.Length; ++i)
		{
			if (objects[i].transform == transform)
			{
				objects[i].SetCurve(parametr, curve);
				return;
			}
			
		}
		Array.Resize(ref objects, objects.Length + 1);
		AnimationObject newObject = new AnimationObject();
		newObject.transform = transform;
		newObject.SetCurve(parametr, curve);
		objects.SetValue(newObject, objects.Length - 1);
	}

	public void AddKeyFrames (Transform transform, MyKeyFrame[] keyFrames, AnimationCurve keyFramesCurve)
	{
		for (int i = 0; i < objects.Length; ++i)
		{
			if (objects[i].transform == transform)
			{
				objects[i].SetKeyFrames(keyFrames, keyFramesCurve);
				return;
			}
		}
		Array.Resize(ref objects, objects.Length + 1);
		AnimationObject newObject = new AnimationObject();
		newObject.transform = transform;
		newObject.SetKeyFrames(keyFrames, keyFramesCurve);
		objects.SetValue(newObject, objects.Length - 1);
	}
	
	public void AddSegment(string name, int startKeyFrame, int endKeyFrame)
	{
		for (int i = 0; i < segments.Length; ++i)
		{
			if (segments[i].name == name)
			{
				// The frame range is turned into times with the current frameRate, so changing
				// FrameRate later does not change existing segments.
				segments[i] = new MyAnimationSegment(name, startKeyFrame, endKeyFrame, frameRate);
				return;
			}
			
		}
		Array.Resize(ref segments, segments.Length + 1);
		MyAnimationSegment newSegment = new MyAnimationSegment(name, startKeyFrame, endKeyFrame, frameRate);
		segments.SetValue(newSegment, segments.Length - 1);
	}
}
