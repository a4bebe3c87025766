/*
 * Once a second, checks the dragon timer and destroys this object when no time remains.
 */
using UnityEngine;

public class DragonTimerChecker : MonoBehaviour
{
	private float sec = 1.0f;

	void Start()
	{
		
	}

	void Update()
	{
		sec -= Time.deltaTime;
		if (sec < 0)
		{
			sec = 1;
			if (World.Instance.TimerServiceInstance.GetRemainingTime(ETimer.dragon_timer) == 0f)
				Destroy(gameObject);
		}
	}
}
