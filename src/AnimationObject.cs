/*
 * Drives a transform and its child UISprite from Unity animation curves sampled at a given time,
 * with an optional frame-by-frame sprite swap. Each MyAnimationCurve binds one curve to one
 * EAnimationParametr. SetCurve and SetKeyFrames fill in the curves and look up the sprite, and
 * Evaluate then applies them for a given time. Position and scale samples are collected into
 * cached vectors and written once per call, while rotation, visibility and key frames are applied
 * as they are read.
 */
using UnityEngine;
using System;

[Serializable]
public class MyAnimationCurve
{
	public EAnimationParametr parametr = EAnimationParametr.enable;
	public AnimationCurve curve;
	
	public MyAnimationCurve(EAnimationParametr parametr, AnimationCurve curve)
	{
		this.parametr = parametr;
		this.curve = curve;
	}
}

[Serializable]
public class AnimationObject
{
	public Transform transform;
	public UISprite sprite;
	/// <summary>
	/// Holds at most one entry per parameter when filled through SetCurve; starts empty, so
	/// Evaluate does nothing with curves until one is added.
	/// </summary>
	public MyAnimationCurve[] curves = new MyAnimationCurve[0];
	
	[SerializeField]
	public MyKeyFrame[] keyFrames;
	
	[SerializeField]
	public AnimationCurve keyFramesCurve;
	
	private MyKeyFrame currentFrame;
	
	// optimizing
	private Vector3 pos = Vector3.zero;
	private Vector3 scale = Vector3.one;
	
	public void SetKeyFrames(MyKeyFrame[] _keyFrames, AnimationCurve _keyFramesCurve)
	{
		keyFrames = _keyFrames;
		keyFramesCurve = _keyFramesCurve;
		CheckSprite();
	}
	
	/// <summary>
	/// Replaces the curve already bound to this parameter, or appends a new entry. Only the append
	/// path calls CheckSprite.
	/// </summary>
	public void SetCurve(EAnimationParametr parametr, AnimationCurve curve)
	{
		for (int i = 0; i<curves.Length; i++)
		{
			if (curves[i].parametr == parametr)
			{
				curves[i].curve = curve;
				return;
			}
		}
		
		Array.Resize(ref curves, curves.Length+1);
		MyAnimationCurve newCurve = new MyAnimationCurve(parametr, curve);
		curves.SetValue(newCurve, curves.Length-1);
		CheckSprite();
	}
	
	/// <summary>
	/// Fills sprite from a direct child named Sprite when it is unset, and leaves it null if that
	/// child or its UISprite is missing. It reads transform, so transform must already be assigned.
	/// </summary>
	private void CheckSprite()
	{
		if (sprite == null)
		{
			Transform _sprite = transform.FindChild("Sprite");
			if (_sprite != null)
			{
				UISprite _uiSprite = _sprite.GetComponent<UISprite>();
				if (_uiSprite != null)
				{
					sprite = _uiSprite;
				}
			}
		}
	}
	
	public void Evaluate(float time)
	{
		// Without a sprite nothing is applied, not even the position, rotation or scale curves.
		if (sprite == null)
		{
			return;
		}
		
		bool isPos = false;
		bool isScale = false;
		
		for (int i = 0; i<curves.Length; i++)
		{
			switch(curves[i].parametr)
			{
			case EAnimationParametr.positionX:
				// The first position curve seeds pos from the current local position, so axes
				// without a curve keep their value; scale follows the same pattern.
				if (!isPos)
				{
					isPos = true;
					pos = transform.localPosition;
				}
				pos.x = curves[i].curve.Evaluate(time);
				break;
				
			case EAnimationParametr.positionY:
				if (!isPos)
				{
					isPos = true;
					pos = transform.localPosition;
				}
				pos.y = curves[i].curve.Evaluate(time);
				break;
				
			case EAnimationParametr.positionZ:
				if (!isPos)
				{
					isPos = true;
					pos = transform.localPosition;
				}
				pos.z = curves[i].curve.Evaluate(time);
				break;
				
			case EAnimationParametr.rotateZ:
				float curveZRotValue = curves[i].curve.Evaluate(time);
				// Writing the Z angle also resets the X and Y rotation to zero; the comparison
				// skips redundant writes.
				if (transform.localEulerAngles.z != curveZRotValue)
				{
					transform.localEulerAngles = new Vector3(0, 0, curveZRotValue);
				}
				break;
				
			case EAnimationParametr.scaleX:
				if (!isScale)
				{
					isScale = true;
					scale = transform.localScale;
				}
				scale.x = curves[i].curve.Evaluate(time);
				break;
				
			case EAnimationParametr.scaleY:
				if (!isScale)
				{
					isScale = true;
					scale = transform.localScale;
				}
				scale.y = curves[i].curve.Evaluate(time);
				break;
				
			case EAnimationParametr.scaleZ:
				if (!isScale)
				{
					isScale = true;
					scale = transform.localScale;
				}				
				scale.z = curves[i].curve.Evaluate(time);
				break;
				
			case EAnimationParametr.enable:
				// Any nonzero sample shows the sprite, for example 0.01 or -1, and only exactly 0
				// hides it.
				bool isActive = curves[i].curve.Evaluate(time) != 0 ? true : false;
				if (sprite.gameObject.active != isActive)
				{
					sprite.gameObject.active = isActive;
				}
				break;				
			}
		}
		
		if (isPos)
		{
			transform.localPosition = pos;			
		}
		
		if (isScale)
		{
			transform.localScale = scale;
		}
		
		if (keyFrames != null && keyFramesCurve != null && keyFrames.Length > 0)
		{
			// The key-frame curve yields a frame index truncated toward zero, so 2.7 selects
			// keyFrames[2]. Its values must stay between 0 and keyFrames.Length - 1, and work
			// happens only when the chosen frame changes.
			MyKeyFrame CurrFrame = keyFrames[(int)keyFramesCurve.Evaluate(time)];
			if (currentFrame != CurrFrame)
			{
				currentFrame = CurrFrame;
				
				sprite.customPivot = CurrFrame.pivot;
				sprite.transform.localScale = new Vector3(CurrFrame.scale.x, CurrFrame.scale.y, sprite.transform.localScale.z);
				bool makePerfect = true;
				
				// UpdateUVs(true) runs only when the sprite name is unchanged; otherwise the new
				// name is assigned instead.
				if (sprite.spriteName != CurrFrame.spriteName)
				{
					makePerfect = false;
					sprite.spriteName = CurrFrame.spriteName;
				}
				
				if (makePerfect)
				{
					sprite.UpdateUVs(true);			
				}
			}
		}
	}	
}
