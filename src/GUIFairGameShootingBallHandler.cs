/*
 * Turns a press-and-swipe on a ball into a physics throw. OnPress records the start time and a
 * world point divided by the UI root's x scale. On release it records the end point and calls
 * Shoot. If the finger rests mid-drag for more than five frames, Update ends the gesture itself,
 * using the start point plus the summed drag delta. Shoot aims at the end point pushed to depth
 * 400, weakens the impulse for slower gestures, and asks the range handler (or a parent via
 * SendMessageUpwards) for the next ball. The thrown flag stops any further presses, and balls that
 * fall below local y -400 are destroyed.
 */
using UnityEngine;

public class GUIFairGameShootingBallHandler : MonoBehaviour
{
	bool isPressed;
	Vector2 startPressPosition;
	Vector2 swipeDelta;
	public Rigidbody ringRigitbody;
	Vector3 startBallPosition;
	Vector3 touchEndPosition;

	public bool regenerate;

	Vector3 fatorPos;

	public GUIFairGameShootingRangeHandler shootingHandler;
	float timeStartSwype=0;
	float timeEndSwype=0;
	bool thrown;


	void Awake()
	{
		startBallPosition = transform.localPosition;
	}

	void OnPress(bool isPressed)
	{
		if (thrown)
		{
			return;
		}
		if (isPressed)
		{
			timeStartSwype = Time.time;
			startPressPosition = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition) / World.Instance.m_UIRoot.transform.localScale.x;
			swipeDelta = Vector2.zero;
			timeEndSwype=0;
		}
		if (this.isPressed && !isPressed)
		{
			// A zero end time means this gesture has not fired yet, because the press branch above
			// resets it to 0.
			if (timeEndSwype == 0)
			{
				timeEndSwype = Time.time;	
				touchEndPosition = Camera.mainCamera.ScreenToWorldPoint (Input.mousePosition) / World.Instance.m_UIRoot.transform.localScale.x;
				
				Shoot ();
			}
		}
		this.isPressed = isPressed;
	}

	void Shoot ()
	{
		fatorPos = new Vector3 (touchEndPosition.x, touchEndPosition.y, 400);
		Vector3 pos = new Vector3 (transform.localPosition.x, transform.localPosition.y);
		float difTime = timeEndSwype - timeStartSwype;
		// Faster swipes throw harder: the impulse is 300 minus 400 times the duration, with the
		// subtracted part clamped to 0..250. A 0.25 s swipe gives 300 - 100 = 200; any swipe of
		// 0.625 s or longer gives the minimum, 50.
		Vector3 shootDirection = (fatorPos - pos).normalized * (300 - Mathf.Clamp(400 * difTime, 0 , 250));
		ringRigitbody.isKinematic = false;
		ringRigitbody.AddForce(shootDirection, ForceMode.Impulse);
		thrown = true;
		if (shootingHandler != null)
		{
			shootingHandler.ScheduleRegenerate();
		}
		else
		{
			SendMessageUpwards("RegenerateNewBall", SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (!isPressed)
		{
			return;
		}
		swipeDelta += delta;
	}

	int lastSwipeDeltaStep;
	Vector2 lastSwipeDelta;

	void Update()
	{
		if (transform.localPosition.y < -400)
		{
			DestroyObject(gameObject);
		}
		if (isPressed && swipeDelta != Vector2.zero)
		{
			// The delta has not changed since the last frame, so the finger is resting; after more
			// than five such frames the throw fires without waiting for release.
			if (lastSwipeDelta == swipeDelta)
			{
				lastSwipeDeltaStep++;
				if (lastSwipeDeltaStep > 5)
				{
					isPressed = false;
					timeEndSwype = Time.time;
					touchEndPosition = startPressPosition + swipeDelta;

					Shoot();
				}
				else
				{
					lastSwipeDelta = swipeDelta;
					return;
				}
			}

			lastSwipeDeltaStep = 0;
			lastSwipeDelta = swipeDelta;
		}
	}
}
