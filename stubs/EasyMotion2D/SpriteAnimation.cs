// Stand-in for the EasyMotion2D sprite-animation package: the clip player and scenarios of clip segments (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a clip by time: the current scenario step's segment (the whole clip without a scenario), firing the events of
/// every frame it passes; "sound" events play through the clip, the others are sent to clip.eventReciever (else to this
/// object) as functionName with the event as argument.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
	public delegate void SpriteAnimatonDelegate(SpriteTransform transform);

	public SpriteAnimationClip _clip;
	public bool isPlaying;
	private float position;
	private int startFrame, endFrame, nextFrame;

	public void Play(SpriteAnimationClip clip)
	{
		_clip = clip;
		isPlaying = clip != null;
		if (isPlaying)
			Begin();
	}

	public void Stop()
	{
		isPlaying = false;
	}

	private void Begin()
	{
		SpriteAnimationScenario scenario = _clip.scenario;
		SpriteAnimationSegment segment = scenario != null && scenario._currentStep != null ? _clip.GetSegment(scenario._currentStep.segmentName) : null;
		if (scenario != null)
			scenario.changed = false;
		startFrame = segment != null ? segment.startKeyFrame : 0;
		endFrame = Mathf.Max(startFrame, segment != null ? segment.endKeyFrame : Mathf.RoundToInt(_clip.length * _clip.frameRate) - 1);
		nextFrame = startFrame;
		position = 0f;
	}

	private void Update()
	{
		// A jump of the scenario (JampToStep) plays again a clip that had stopped.
		if (_clip == null || !isPlaying && (_clip.scenario == null || !_clip.scenario.changed))
			return;
		isPlaying = true;
		position += Time.deltaTime * _clip.frameRate;
		while (isPlaying && _clip != null)
		{
			if (_clip.scenario != null && _clip.scenario.changed)
				Begin();
			if (nextFrame > startFrame + Mathf.FloorToInt(position))
				break;
			foreach (SpriteAnimationEvent e in _clip.events)
			{
				if (e.frameIndex == nextFrame)
					Fire(e);
			}
			// After an event's handler has jumped, the next round begins the new step.
			if (++nextFrame > endFrame && (_clip.scenario == null || !_clip.scenario.changed))
				EndPass();
		}
	}

	private void EndPass()
	{
		float rest = position - (endFrame - startFrame + 1);
		SpriteAnimationScenario scenario = _clip.scenario;
		isPlaying = scenario != null ? scenario.Next() : _clip.wrapMode == WrapMode.Loop;
		if (isPlaying)
		{
			Begin();
			position = rest;
		}
	}

	private void Fire(SpriteAnimationEvent e)
	{
		e.animationState = this;
		if (e.stringParameter == "sound")
			_clip.PlayFx(e.functionName, e.FxFlag);
		else
			(_clip.eventReciever != null ? _clip.eventReciever.gameObject : gameObject).SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// Steps played one after another: Play goes on to the next step (the last one stops), Loop repeats until a jump,
/// LoopCount repeats count times, PlayAndJamp/LoopCountAndJamp go on to the step named nextStepName, the others stop.
/// </summary>
public class SpriteAnimationScenario
{
	public SpriteAnimationClip clip;
	public List<SpriteAnimationScenarioStep> steps = new List<SpriteAnimationScenarioStep>();
	public SpriteAnimationScenarioStep _currentStep;
	internal bool changed;
	private int passes;

	public SpriteAnimationScenario(SpriteAnimationClip clip)
	{
		this.clip = clip;
	}

	public SpriteAnimationScenarioStep CurrentStep
	{
		get { return _currentStep; }
		set { _currentStep = value; passes = 0; changed = true; }
	}

	public SpriteAnimationScenarioStep AddStep(string segmentName, string name, ESpriteAnimationScenarioAction action, int count = 1)
	{
		SpriteAnimationScenarioStep step = new SpriteAnimationScenarioStep { segmentName = segmentName, name = name, action = action, count = count };
		steps.Add(step);
		return step;
	}

	/// <summary>The first step of that name becomes current and starts at once; an unknown name changes nothing.</summary>
	public void JampToStep(string name)
	{
		SpriteAnimationScenarioStep step = steps.Find(s => s.name == name);
		if (step != null)
			CurrentStep = step;
	}

	/// <summary>Called when the current step's segment has played through; false when the scenario stops.</summary>
	internal bool Next()
	{
		ESpriteAnimationScenarioAction action = _currentStep.action;
		if (action == ESpriteAnimationScenarioAction.Loop || (action == ESpriteAnimationScenarioAction.LoopCount || action == ESpriteAnimationScenarioAction.LoopCountAndJamp) && ++passes < _currentStep.count)
			return true;
		if (action == ESpriteAnimationScenarioAction.PlayAndJamp || action == ESpriteAnimationScenarioAction.LoopCountAndJamp)
		{
			JampToStep(_currentStep.nextStepName);
			return true;
		}
		int next = steps.IndexOf(_currentStep) + 1;
		if ((action == ESpriteAnimationScenarioAction.Play || action == ESpriteAnimationScenarioAction.LoopCount) && next < steps.Count)
		{
			CurrentStep = steps[next];
			return true;
		}
		return false;
	}
}

public class SpriteAnimationScenarioStep
{
	public string name, segmentName, nextStepName;
	public ESpriteAnimationScenarioAction action;
	public int count = 1;
}

/// <summary>Where a component puts its sprite (handed to the animation's handlers).</summary>
public class SpriteTransform
{
}
