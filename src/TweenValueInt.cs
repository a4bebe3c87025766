using UnityEngine;

/// <summary>
/// Counts from from to to. Each new whole value goes to target as functionName(value); at the end
/// target gets functionNameFinish.
/// </summary>
public class TweenValueInt : UITweener
{
	public int from = 0;
	public int to = 0;
	public string functionName = "SetValue";
	public string functionNameFinish;

	private int m_Last = int.MinValue;

	public Transform target { get; set; }

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (target == null)
			return;
		int value = Mathf.RoundToInt(from + (to - from) * factor);
		if (value != m_Last)
		{
			m_Last = value;
			if (!string.IsNullOrEmpty(functionName))
				target.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
		if (isFinished && !string.IsNullOrEmpty(functionNameFinish))
			target.SendMessage(functionNameFinish, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Starts on go counting from from to to; the target is go itself until set otherwise.
	/// </summary>
	public static TweenValueInt Begin(GameObject go, float duration, int from, int to)
	{
		TweenValueInt comp = Begin<TweenValueInt>(go, duration);
		comp.from = from;
		comp.to = to;
		comp.m_Last = int.MinValue;
		comp.target = go.transform;
		return comp;
	}
}
