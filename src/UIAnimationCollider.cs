using System;
using GUIJalrizo;
using UnityEngine;

/// <summary>
/// The collider of a sprite animation: a press on it runs the animation's clickEventDown, a click
/// its clickEventUp.
/// </summary>
public class UIAnimationCollider : MonoBehaviour
{
	internal AnimationsGUI AnimationTarget;

	void OnPress(bool isPressed)
	{
		if (enabled && isPressed && AnimationTarget != null && AnimationTarget.clickEventDown != null)
			AnimationTarget.clickEventDown(null, null);
	}

	void OnClick()
	{
		if (enabled && AnimationTarget != null && AnimationTarget.clickEventUp != null)
			AnimationTarget.clickEventUp(null, null);
	}
}
