/*
 * Moves an arrow along a projectile path from the moment Launch is called until Stop is called or
 * the arrow leaves the play area. Each frame it computes the position from elapsed time, launch
 * angle, speed, wind and gravity. It then turns the arrow to face its motion and partly hides the
 * sprite while the arrow passes behind a target that is not the main one. Leaving the bounds is
 * reported to the game handler as a miss.
 */
using UnityEngine;

public class FairBowArrowHandler : MonoBehaviour {

	private float			m_angle;
	private float			m_speed;
	public float			Gravity = 12.0f; 
	private float			t = 0.0f;
	internal Vector2		Wind = Vector2.zero;
	private bool			m_arrowFly = false;
	private Vector3			old_pos;
	private Vector3			new_pos = Vector3.zero;
	public FairBowTargetHandler target;
	public UIFilledSprite sprite;
	public FairGameBowHandler gameHandler;
	internal ArrowDirection	direction;
	
	// Use this for initialization
	void Start () {
	
		
	}
	
	// Update is called once per frame
	void Update () {
		if (m_arrowFly)
		{
			// Flight time runs 7 times faster than real time. x adds wind as a constant
			// acceleration scaled by 1.3, and y subtracts gravity. Example: speed 10 after
			// Launch's doubling, angle 0, no wind and t = 1 give x = 10 and y = -6.
			t = t + Time.deltaTime * 7f;
			
			float rad = m_angle * Mathf.Deg2Rad;
			float x = (m_speed * Mathf.Cos(rad) * t) + (Wind.x * 1.3f) * t * t / 2 ;
			float y =  m_speed * Mathf.Sin(rad)  * t - (Gravity * t * t / 2);
			Vector3 pos = old_pos + new Vector3(x, y, old_pos.z);
			transform.localPosition = pos;
			
			
			float angle = 0;
			
			if (pos.x > new_pos.x)
			{
				angle = +Vector3.Angle(Vector3.down, (pos - new_pos).normalized) - 90;
				direction = ArrowDirection.forward;
			}else
			{	
				angle = Vector3.Angle(Vector3.right, (new_pos - pos).normalized) - 180;
				direction = ArrowDirection.back;
			}	
				
			TransformTools.LocalRotateZ(transform,angle);
			// new_pos keeps this frame's position so the next frame can get the heading from the
			// step between the two frames.
			new_pos = pos;
			
			if (transform.localPosition.x > target.transform.localPosition.x - 12 && 
				target.bounds.Contains(transform.position) && !target.isMainTarget)
			{
				float subX = transform.localPosition.x - target.transform.localPosition.x + 12;
				sprite.fillAmount = 1- subX / sprite.transform.localScale.y;
			}
				
			if (transform.localPosition.x > 500 || transform.localPosition.x < - 500 || transform.localPosition.y < -240)
			{
				m_arrowFly = false;
				gameHandler.OnArrowMissed();
			}
		}
	}
	
	internal void Launch(float _angle, float _speed)
	{
		// Set arrow trigger enabled
		GetComponent<BoxCollider>().isTrigger = true;
		
		old_pos = transform.localPosition;
		new_pos = old_pos;
		m_angle = _angle;
		// The speed is doubled here. The collider is made a trigger so the target's trigger
		// handler can stop the arrow.
		m_speed = _speed * 2;
		m_arrowFly = true;
		t = 0.0f;
	}
	
	internal void Stop()
	{
		m_arrowFly = false;
	}
	internal enum ArrowDirection
	{
		forward,
		back
	}
}
