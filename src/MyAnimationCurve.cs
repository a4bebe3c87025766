/*
 * Pairs one animation parameter kind with the Unity curve that drives it, in serializable form.
 */
using System;
using UnityEngine;

[Serializable]
public class MyAnimationCurve
{
	public EAnimationParametr parametr;
	public AnimationCurve curve;
	public MyAnimationCurve(EAnimationParametr _parametr, AnimationCurve _curve)
	{
		parametr = _parametr;
		curve = _curve;
	}
}
