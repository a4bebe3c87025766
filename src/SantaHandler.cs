/*
 * Moves SantaObj across a band in an endless loop. Each pass starts at minX with a random Y and
 * tweens to maxX at another random Y, and the tween's finish callback starts the next pass. A
 * click replays the move to the same target in 2 seconds.
 */
#region

using UnityEngine;

#endregion

public class SantaHandler : MonoBehaviour
{
	public Transform SantaObj;
	public int minX;
	public int maxX;
	public int minY;
	public int maxY;
	public int z;
	public int speedPxlsPerSec;

	public SantaHandler()
	{
		speedPxlsPerSec = 50;
	}

	private void Awake()
	{
		InitSanta();
	}

	private void OnSantaEndScreen()
	{
		InitSanta();
	}

	private void InitSanta()
	{
		// The int overload of Random.Range excludes maxY, so Y falls in [minY, maxY).
		SantaObj.transform.localPosition = new Vector3(minX, Random.Range(minY, maxY), z);
		Vector3 vector = new Vector3(maxX, Random.Range(minY, maxY), z);
		// The duration uses integer division. For example, minX -100, maxX 900 and speed 50 give
		// 20 seconds, and a span smaller than the speed gives 0.
		TweenPosition tweenPosition = TweenPosition.Begin(SantaObj.gameObject, (maxX - minX) / speedPxlsPerSec, vector);
		tweenPosition.eventReceiver = base.gameObject;
		tweenPosition.callWhenFinished = "OnSantaEndScreen";
	}

	private void Update()
	{
	}

	private void onClick()
	{
		TweenPosition component = SantaObj.gameObject.GetComponent<TweenPosition>();
		if (component != null)
		{
			Vector3 to = component.to;
			TweenPosition tweenPosition = TweenPosition.Begin(SantaObj.gameObject, 2f, to);
			tweenPosition.eventReceiver = base.gameObject;
			tweenPosition.callWhenFinished = "OnSantaEndScreen";
		}
	}
}
