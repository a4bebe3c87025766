/*
 * Drives a flying dragon in a UI scene. A state machine in Update moves it between free flight, a
 * tweened approach to a pre-landing point and a tweened descent to the landing point. Meanwhile a
 * queue of FlyPointAnimData entries plays its animations one after another. Each entry starts a
 * TweenValue whose finish calls OnTweenFinish, which dequeues the next entry or falls back to
 * looping idle, so the tween chain acts as the animation timer. DragonAI supplies flight paths,
 * phases and the death flag, and reports shots through OnDragonShot. Each frame a shadow is placed
 * where a ray along m_ShadowDir hits a dragon_env object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class DragonFlyHandler : MonoBehaviour
{

	[SerializeField]
	private Vector3 m_ShadowDir = new Vector3(0f, -0.1f, 0.8f);
	[SerializeField]
	private UITexture m_Shadow;


	/// <summary>
	/// Holds the leaving run; Update reads only p1 and moves toward it at a fixed 50 units per
	/// second.
	/// </summary>
	public class MoveData
	{
		public Vector3 p0 = Vector3.zero;
		public Vector3 p1 = Vector3.zero;
		public float time_move;
		public Transform m_Transf;
		public System.EventHandler m_Event;
	}
	public enum EDragonState
	{
		fly,
		tolanding,
		prelanding,
		prelandingwait,
		landing,
		away,
		invalid,
	}

	[SerializeField]
	internal DragonAI m_AI = new DragonAI();
	[SerializeField]
	private TweenValue m_TweenValue;
	[SerializeField]
	internal Transform m_RootObject;
	public AnimationHandler m_AnimHandler;

	[SerializeField]
	internal DragonMapHandler m_MapHandler;

	[SerializeField]
	private FlameCoreScript m_Flame;
	/// <summary>
	/// Set when the leaving run ends within 10 units of its target; IsArrived reports it.
	/// </summary>
	bool m_ArrivedToPoint = false;
	MoveData m_MoveData = null;
	internal Queue<FlyPointAnimData> animQueue = new Queue<FlyPointAnimData>();

	private PreLandingPoint mPrePoint = null;

	private EDragonState m_State = EDragonState.fly;

	/// <summary>
	/// Seconds until the first landing roll; after each roll it resets to 5.
	/// </summary>
	private float m_LandTimer = 20f;

	private bool m_RunTo = false;

	/// <summary>
	/// Message name given to each per-animation tween so its finish lands in OnTweenFinish.
	/// </summary>
	private string fun = "OnTweenFinish";


	internal bool IsArrived()
	{
		return m_ArrivedToPoint;
	}
	/// <summary>
	/// Runs once, because the death flag blocks a second call; the flag also stops flight, shots
	/// and damage handling. After a 1.6 s wait the dragon heads off, idling meanwhile.
	/// </summary>
	internal void DragonAway()
	{
		if (m_AI.m_IsDie)
			return;
		m_AI.m_IsDie = true;
		World.Instance.StartCoroutineByName("WaitForTime", new WrapAssignDelegate(OnWaitDone, 1.6f));
		m_AnimHandler.Play(EDragonAnim.idle.ToString(), WrapMode.Loop);
	}

	private void OnWaitDone(Object o, WrapAssignDelegate wd)
	{
		OnAwayDone();
	}
	private void OnAwayDone()
	{
		Vector3 end = m_AI.DragonAway();
		// Duration is rounded down to whole 1.6 s steps: a distance of 200 gives 4 s, two steps,
		// 3.2 s. Update ignores it and moves at 50 units per second.
		float time = (end - transform.localPosition).magnitude * 0.02f;//0.02f speed = 1000/50000;
		int t = (int)(time / 1.6f);
		time = (float)t * 1.6f;
		m_MoveData = new MoveData() { p0 = transform.localPosition, p1 = end, time_move = time, m_Transf = this.transform };
		m_RunTo = true;
		m_AI.DragonRotAngle(end - transform.localPosition, true);
	}
	private void OnDragonArrived()
	{
		m_ArrivedToPoint = true;
	}
	// Use this for initialization
	void Start()
	{
		// The handler is taken from m_RootObject, replacing any assigned value. The tween starts a
		// 1.6 s cycle ending in OnTweenFinish, which begins the animation loop.
		m_AnimHandler = m_RootObject.GetComponent<AnimationHandler>();
		m_AnimHandler.Play(EDragonAnim.idle.ToString(), WrapMode.Loop);
		m_TweenValue = GetComponent<TweenValue>();
		m_TweenValue.from = 0f;
		m_TweenValue.to = 1;
		m_TweenValue.duration = 1.6f;
		m_TweenValue.callWhenFinished = "OnTweenFinish";
		m_TweenValue.enabled = true;
		m_Flame.Init(this.transform, m_AnimHandler.transform);
		m_AI.m_DragonShot = new System.EventHandler(OnDragonShot);
		m_AI.Init(this);
		m_ShadowDir.Normalize();
	}
	internal void OnDragonUpBytakeoff()
	{
		TweenPosition t = TweenPosition.Begin(this.gameObject, 0.5f, this.transform.localPosition + new Vector3(0, 40, 0));
		t.from = this.transform.localPosition;
		t.callWhenFinished = "OnTakeOffDone";
	}
	private void OnTakeOffDone()
	{
		m_AI.OnTakeOffDone();
		m_State = EDragonState.fly;
		m_Shadow.gameObject.SetActiveRecursively(true);
	}
	/// <summary>
	/// Acts only in free flight. Pending fireball and idle_turn entries are kept and everything
	/// else is dropped. If none remain, a single 0.65 s idle_hurt entry at the current position
	/// becomes the whole queue.
	/// </summary>
	internal void SetDamage()
	{
		if (m_AI.m_IsDie)
			return;
		if (m_State != EDragonState.fly) return;
		Queue<FlyPointAnimData> tmp = new Queue<FlyPointAnimData>();
		var arr = animQueue.ToArray();
		for (int i = 0; i < arr.Length; i++)
		{
			if (arr[i].m_StateAnim == EDragonAnim.fireball || arr[i].m_StateAnim == EDragonAnim.idle_turn)
				tmp.Enqueue(arr[i]);
		}
		if (tmp.Count == 0)
		{
			FlyPointAnimData tmp_h = new FlyPointAnimData();
			tmp_h.m_StateAnim = EDragonAnim.idle_hurt;
			tmp_h.m_Time = 0.65f;
			tmp_h.m_WrapAnim = WrapMode.Once;
			tmp_h.m_Position = transform.localPosition;
			tmp.Enqueue(tmp_h);
		}
		animQueue = tmp;
		TryAdvanceAnimation();
	}
	/// <summary>
	/// Queues a 1.75 s fireball; it plays when the current animation tween finishes, or sooner if
	/// TryAdvanceAnimation finds idle playing.
	/// </summary>
	internal void OnDragonShot(object sender, System.EventArgs e)
	{
		if (m_AI == null || m_AI.m_IsDie)
			return;
		FlyPointAnimData tmp = new FlyPointAnimData();
		tmp.m_StateAnim = EDragonAnim.fireball;
		tmp.m_Time = 1.75f;
		tmp.m_WrapAnim = WrapMode.Once;
		tmp.m_Position = transform.localPosition;
		if (animQueue != null)
			animQueue.Enqueue(tmp);
	}
	void Update()
	{
		// While leaving, the dragon skips all other logic, the shadow included, until it is within
		// 10 units of p1.
		if (m_RunTo && m_MoveData != null)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, m_MoveData.p1, Time.deltaTime * 50f);
			if ((transform.localPosition - m_MoveData.p1).magnitude < 10f)
			{
				m_RunTo = false;
				m_ArrivedToPoint = true;
				this.m_MoveData = null;
			}
			return;
		}

		if (m_State == EDragonState.fly && !m_AI.m_IsDie)
		{
			// Landing rolls happen only outside phases 3, 4 and death. Each timer expiry has a 70
			// percent chance of starting the approach; otherwise another roll follows 5 s later.
			if (m_AI.m_CurrPhase != DragonAI.EDragonPhase.phase_3 && m_AI.m_CurrPhase != DragonAI.EDragonPhase.death && m_AI.m_CurrPhase != DragonAI.EDragonPhase.phase_4)
			{
				m_LandTimer -= Time.deltaTime;
				if (m_LandTimer < 0f)
				{
					m_LandTimer = 5f;
					int prob = UnityEngine.Random.Range(0, 100);
					if (prob < 70)
					{
						m_State = EDragonState.prelanding;
					}
				}
			}
			m_AI.Fly();
		}
		else if (m_State == EDragonState.prelanding)
		{
			// prelanding lasts one frame; the wait state keeps this branch from starting another
			// tween until OnMoveToPreLandingDone sets tolanding.
			m_State = EDragonState.prelandingwait;
			mPrePoint = m_AI.PrepareForLanding();
			// Same rounding as the leaving run, so a distance under 80 gives a zero-length tween.
			float time = (mPrePoint.transform.localPosition - transform.localPosition).magnitude * 0.02f;//0.02f speed = 1000/50000;
			int t = (int)(time / 1.6f);
			time = (float)t * 1.6f;
			TweenPosition tmp = TweenPosition.Begin(this.gameObject, time, mPrePoint.transform.localPosition);
			tmp.from = this.transform.localPosition;
			tmp.callWhenFinished = "OnMoveToPreLandingDone";
			tmp.enabled = true;
			m_AI.DragonRotAngle(mPrePoint.transform.localPosition - transform.localPosition, false);
		}
		else if (m_State == EDragonState.tolanding)
		{
			m_State = EDragonState.landing;

			float time = (mPrePoint.m_LandingPoint.transform.localPosition - transform.localPosition).magnitude * 0.02f;//0.02f speed = 1000/50000;
			int t = (int)(time / 1.6f);
			// The descent takes ten times the rounded time: a distance of 200 gives two steps and
			// 32 s.
			time = (float)(10 * t * 1.6f);
			TweenPosition tmp = TweenPosition.Begin(this.gameObject, time, mPrePoint.m_LandingPoint.transform.localPosition);
			tmp.from = this.transform.localPosition;
			tmp.callWhenFinished = "OnMoveToLandingDone";
			tmp.enabled = true;
			m_AI.DragonRotAngle(mPrePoint.m_LandingPoint.transform.localPosition - transform.localPosition, false);
		}
		// The shadow takes the first entry in the RaycastAll result tagged dragon_env, with z
		// fixed at 3.3. If nothing matches, it stays where it was.
		Ray r = new Ray(this.transform.TransformPoint(Vector3.zero), m_ShadowDir.normalized);
		RaycastHit[] hits = Physics.RaycastAll(r, 10000f);

		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].collider.gameObject != null && hits[i].collider.gameObject.tag == "dragon_env")
			{
				Vector3 p = hits[i].point;
				p.z = 3.3f;
				m_Shadow.transform.position = p;
				break;
			}
		}
	}
	private void OnMoveToPreLandingDone()
	{
		m_State = EDragonState.tolanding;

		// The shadow stays hidden until OnTakeOffDone shows it again.
		m_Shadow.gameObject.SetActiveRecursively(false);
	}
	private void OnMoveToLandingDone()
	{
		m_State = EDragonState.landing;
		// The state remains landing until OnTakeOffDone sets fly, so flight and landing rolls stay
		// paused while these animations run.
		for (int i = 0; i < mPrePoint.m_LandingPoint.m_Anim.Count; i++)
			animQueue.Enqueue(mPrePoint.m_LandingPoint.m_Anim[i]);
		TryAdvanceAnimation();
	}

	internal void TryAdvanceAnimation()
	{
		// Starts the next entry at once only while idle is playing; otherwise the running tween's
		// finish picks it up. The queue must not be empty here, since PlayDragonAnim dequeues
		// without checking.
		if (m_AnimHandler.isPlaing && m_AnimHandler.CurrentClipName == EDragonAnim.idle.ToString())
			PlayDragonAnim(0f);
	}
	internal void OnTweenFinish()
	{
		// With nothing queued, a 1.6 s idle cycle is started so the queue is checked again at its
		// end.
		if (animQueue.Count == 0)
		{

			m_TweenValue.from = 0;
			m_TweenValue.to = 1;
			m_TweenValue.duration = 1.6f;
			m_AnimHandler.Play(EDragonAnim.idle.ToString(), WrapMode.Loop);
		}
		else
		{
			PlayDragonAnim(0f);
		}
		m_TweenValue.enabled = true;
	}
	private void PlayDragonAnim(float time)
	{
		FlyPointAnimData tmp = animQueue.Dequeue();
		// A nonzero time overrides the entry's duration; every caller here passes 0.
		if (time != 0)
			tmp.m_Time = time;
		string anim = tmp.m_StateAnim.ToString();
		WrapMode mod = tmp.m_WrapAnim;
		m_AnimHandler.Play(anim, mod);
		// The entry's message goes to everything under the root only when the map's scale state
		// matches the entry's m_DragonRot.
		if (tmp.m_Function.Trim() != string.Empty)
		{
			if(m_MapHandler.MCurrScaleState == tmp.m_DragonRot)
			base.gameObject.transform.root.BroadcastMessage(tmp.m_Function, tmp.m_Parametr, SendMessageOptions.DontRequireReceiver);
		}
		float tim = tmp.m_Time;
		m_TweenValue.from = 0;
		// The tween runs for the entry's duration, and its finish calls OnTweenFinish, chaining
		// the next entry.
		TweenValue t = TweenValue.Begin(this.gameObject, tim, 1f);
		t.duration = tim;
		t.eventReceiver = this.gameObject;
		t.callWhenFinished = fun;
		m_TweenValue.enabled = true;
	}
}
