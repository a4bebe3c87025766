using System;

/// <summary>
/// A message sent to the animated object when its segment reaches the given time.
/// </summary>
[Serializable]
public class MyAnimationEvent
{
	public float time;
	public string functionName;
	public string parametr;

	public MyAnimationEvent Clone()
	{
		return (MyAnimationEvent)MemberwiseClone();
	}
}
