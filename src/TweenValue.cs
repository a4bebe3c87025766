using UnityEngine;

/// <summary>
/// Tweens a number from from to to. Each frame target gets customFunction(Value), or SetValue(Value)
/// when no custom function is named.
/// </summary>
public class TweenValue : UITweener
{
	public float from = 0f;
	public float to = 1f;
	public float Value = 0f;
	public string customFunction;

	public Transform target { get; set; }

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Value = from + (to - from) * factor;
		if (target != null)
			target.SendMessage(string.IsNullOrEmpty(customFunction) ? "SetValue" : customFunction, Value, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Starts on go from the current Value towards to; the target is go itself until set otherwise.
	/// </summary>
	public static TweenValue Begin(GameObject go, float duration, float to)
	{
		TweenValue comp = Begin<TweenValue>(go, duration);
		comp.from = comp.Value;
		comp.to = to;
		comp.target = go.transform;
		return comp;
	}
}
