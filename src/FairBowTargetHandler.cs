using UnityEngine;

public class FairBowTargetHandler : MonoBehaviour {

	public FairGameBowHandler	gameHandler;				// FairGameBowHandler
	public Vector2		topLeft = Vector2.zero;				// Top left point of target move area
	public Vector2		bottomRight = Vector2.zero;			// Bottom right point of target move area
	public UILabel		scoreLabel;							//  label score after shoot target
	public BoxCollider	boxCollider;						// target box for collisions
	public Transform	chain;								// element chain for moving target 
	private Vector3		m_chainMoveVector = Vector3.zero;	// direction of moving target
	internal Rect		bounds;								// hit area of the target
	internal Vector3    centerPosition = Vector3.zero;		// center point of the target
	internal Vector3	targetPosition = Vector3.zero;		// New position for moving target
	internal float		moveDuration;						// duration of target move
	public bool			isMainTarget = false;				// is center target
		
	public UISprite		targetSprite;						// Target sprite for scale rotation
	public UISprite		targetSprite1;						// Target sprite 1 for scale rotation
	private int			m_score = 3;						// Current shoot score
	
	private FairBowArrowHandler _sceneArrow;				// custom arrow from scene
	private Vector3		labelPosition = Vector3.zero;		// start position of score label
	private float		hitY;								// arrow height on hit
	
	
	
	// Use this for initialization
	void Start () {
		
		boxCollider = transform.GetComponent<BoxCollider>();
		if (scoreLabel != null)
			 labelPosition = scoreLabel.transform.localPosition;
		if (scoreLabel != null)
			scoreLabel.enabled = false;
		CalculateCenter();
	}
	
	// Calculate current target center point
	void CalculateCenter()
	{
		centerPosition = transform.localPosition + boxCollider.center;
		bounds = new Rect(
				boxCollider.bounds.min.x, 
				boxCollider.bounds.min.y,
				boxCollider.bounds.size.x, 
				boxCollider.bounds.size.y
			);
	}

	/// <summary>
	/// Any arrow entering stops; only a forward-moving arrow hitting the main target scores,
	/// everything else is a wide shot.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		_sceneArrow = other.transform.GetComponent<FairBowArrowHandler>();
		if (_sceneArrow != null)
		{
			_sceneArrow.Stop();
			if ( isMainTarget && _sceneArrow.direction == FairBowArrowHandler.ArrowDirection.forward)
			{
				CalckScore(other.transform);
			}else{
				OnWideShoot();
			}
		}

	}
	
	// Calculate score on hit target
	void CalckScore(Transform other)
	{
		hitY = other.localPosition.y;
		float subY = Mathf.Abs(centerPosition.y - hitY);
		m_score = 3;
		if (subY <= 9)
		{
			m_score = 1;
		}else if (subY <= 30)
		{
			m_score = 2;
		}else if (subY <= 60)
		{
			m_score = 3;
		}
		
		TargetMove();
		gameHandler.OnTargetHit(m_score);
		// The arrow stops being a trigger and is parented to the target sprite so it moves with
		// the target.
		other.GetComponent<BoxCollider>().isTrigger = false;
		other.transform.parent = targetSprite.transform;
		m_chainMoveVector.y = 1;
		m_chainMoveVector.x = transform.position.x;
		m_chainMoveVector.z = 0;
	}
	
	// Target scale shake and score label after hit
	internal void ShowScore(int _score)
	{
		// Shakes over values 0..6; SetValue turns this into a rotation that rises to 3 and falls
		// back to 0.
		TweenValue tw = TweenValue.Begin(gameObject, 1.6f, 6f);
		tw.from = 0f;
		tw.method = UITweener.Method.EaseOut;
		tw.target = transform;
		tw.eventReceiver = gameObject;
		tw.callWhenFinished = "OnEndTween";

		Vector3 pos = labelPosition;
		scoreLabel.color = Color.white;
		// Label starts 15 units above the hit height, in the target's local space.
		pos.y = hitY - transform.localPosition.y + 15;
		scoreLabel.transform.localPosition = pos;
		scoreLabel.text = "+" + _score.ToString();
		scoreLabel.enabled = true;
		TweenValue tw1 = TweenValue.Begin(scoreLabel.gameObject, 1.5f, 1f);
       tw1.from = 0f;
       tw1.method = UITweener.Method.EaseIn;
       tw1.target = transform;
       tw1.eventReceiver = gameObject;
		tw1.customFunction = "SetAlfaToLabel";
		TweenValue tw2 = TweenValue.Begin(_sceneArrow.gameObject, 1f, 1f);
       tw2.from = 0f;
       tw2.method = UITweener.Method.EaseIn;
       tw2.target = transform;
       tw2.eventReceiver = gameObject;
		tw2.customFunction = "SetAlfaToArrow";
		tw2.callWhenFinished = "OnEndTweenArrow";
		
	}
	
	void SetAlfaToLabel(float val)
	{
		scoreLabel.alpha = 1f - val;
		Vector3 pos = scoreLabel.transform.localPosition;
		pos.x -=  1f - val;
		pos.y +=  1f - val;
		scoreLabel.transform.localPosition = pos;
	}
	void SetAlfaToArrow(float val)
	{
		_sceneArrow.sprite.alpha = 1f - val;
	}
	void SetValue(float val)
	{
		TransformTools.LocalRotateZ(targetSprite.transform, val < 3? val:6 - val);
		TransformTools.LocalRotateZ(targetSprite1.transform, val < 3? val:6 - val);
	}
	void OnEndTween()
	{
		TransformTools.LocalRotateZ(targetSprite.transform, 0);
		TransformTools.LocalRotateZ(targetSprite1.transform, 0);
		scoreLabel.enabled = false;
	}
	void OnEndTweenArrow()
	{
		gameHandler.OnArrowFailed();
	}
	
	// Shake target on loose
	void OnWideShoot()
	{
		World.PlayFx( "mg_archery_hit" );
		TweenValue tw = TweenValue.Begin(gameObject, 1f, 10f);
		tw.from = 0f;
		tw.to = 10f;
		tw.eventReceiver = gameObject;
		tw.callWhenFinished = "OnEndTweenLoose";
	}
	void OnEndTweenLoose()
	{
		gameHandler.OnArrowMissed();
	}
	
	// Calculate and move target in new position
	void TargetMove()
	{
		float x = Random.Range( topLeft.x, bottomRight.x );
		float y =  Random.Range( bottomRight.y, topLeft.y );
		
		targetPosition = transform.localPosition;
		targetPosition.x = x;
		targetPosition.y = y;
		
		float velocity = 40f / 6000f;
		moveDuration = Vector3.Distance(transform.localPosition, targetPosition) * velocity;
		
		TweenPosition tp = TweenPosition.Begin(gameObject, moveDuration, targetPosition);
		tp.method = UITweener.Method.EaseIn;
		tp.eventReceiver = gameObject;
		tp.callWhenFinished = "OnEndTweenPosition";
	}
	
	// Animate target scale to focus effect
	internal void AnimateScale(float scaleY, float scaleTime)
	{
		Vector3 sc = transform.localScale;
		sc.y = scaleY;
		TweenScale tp = TweenScale.Begin(gameObject, scaleTime, sc);
		tp.method = UITweener.Method.EaseOut;
	}
	
	// Enable the arrow collider and recalculate target area after the move
	void OnEndTweenPosition()
	{
		gameHandler.SetArrowCollider(true);
		CalculateCenter();
	}
}
