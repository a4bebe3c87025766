/*
 * Holds a wind strength and animates a wind indicator that oscillates around windPower × 10. A
 * flip first plays a swing to the opposite side and then resumes the oscillation.
 */
using UnityEngine;

public class FairBowWindHandler : MonoBehaviour {

	internal int		windPower;
	public UISprite		spriteWindIndicator;

	void Awake()
	{
		SetWindPower(0);
	}
	
	internal int SetWindPower(int _windPower)
	{
		if (windPower < 0)
		{
			windPower = -_windPower;
		}else{
			windPower = _windPower;
		}
		
		WindPingPong();		

		return windPower;
	}

	// Rotate wind disributor 
	void WindPingPong()
	{
		// Example: windPower 3 ping-pongs the tweened value between 28 and 32.
		TweenValue tw = TweenValue.Begin(gameObject, 0.8f, windPower * 10 + 2);
	    tw.from = windPower * 10 - 2;
	    tw.target = transform;
	    tw.style = UITweener.Style.PingPong;
	    tw.method = UITweener.Method.EaseInOut;
	}
	void SetValue(float val)
	{
		TransformTools.LocalRotateZ(spriteWindIndicator.transform, val);
	}
	
	// Flip wind direction with the given chance in percent
	internal bool TryFlipWind(int percent)
	{
		// Random.Range(0,100) returns 0 to 99, so percent + 1 of the 100 possible outcomes flip
		// the wind.
		if (Random.Range(0,100) <= percent)
		{
			windPower *= -1;
			AnimationChangeDirection();
			return true;
		}
		return false;
	}
	void AnimationChangeDirection()
	{
		TweenValue tw = TweenValue.Begin(gameObject, 1.2f, windPower * 10 - 2);
	    tw.from = - windPower * 10 - 2;
	    tw.target = transform;
	    tw.style = UITweener.Style.Once;
	    tw.method = UITweener.Method.EaseInOut;
		tw.eventReceiver = gameObject;
		// When the swing finishes, WindPingPong restarts the oscillation around the new direction.
		tw.callWhenFinished = "WindPingPong";
	}
}
