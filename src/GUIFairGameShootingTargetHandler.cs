/*
 * When anything enters its trigger, spins the target one full turn about its local Y axis over one
 * second through a tween that calls SetRotation. While the spin runs, isAction makes further hits
 * do nothing until OnFinish clears it.
 */
using UnityEngine;

public class GUIFairGameShootingTargetHandler : MonoBehaviour
{
	public Transform target;
	bool isAction;

	void OnTriggerEnter(Collider other)
	{
		if (isAction)
		{
			return;
		}
		if (target != null)
		{
			isAction = true;
			TweenValue tValue = TweenValue.Begin(target.gameObject, 1, 360);
			tValue.from =0;
			tValue.target = transform;
			tValue.customFunction = "SetRotation";
			tValue.eventReceiver = gameObject;
			tValue.callWhenFinished = "OnFinish";
		}
	}

	void SetRotation(float val)
	{
		TransformTools.LocalRotateY(target.transform, val);
	}

	void OnFinish()
	{
		isAction = false;
	}
}
