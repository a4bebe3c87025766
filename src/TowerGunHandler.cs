/*
 * Drives a drag-to-aim cannon. A press that hits the collider named GunActivate, or a prior
 * ActivateGun call, arms aiming. While the press is held, Update turns the drag from a fixed
 * screen anchor into a cannon angle, a crosshair offset and a launch force. On release the gun
 * either fires the selected bomb prefab or recentres. ShotReady, ShootButtonStatus and isAngle
 * carry state from OnPress to Update and back, so a release only acts after an accepted press. The
 * trajectory preview and every shot use GetCurentDir scaled by DownForce, and spent hit emitters
 * are timed out in Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerGunHandler : MonoBehaviour
{
	public enum FingerColorState
	{
		press,
		release,
		invalid
	}

	[SerializeField]
	private DragonForceProgressHandle m_ForceProgress;

	[SerializeField]
	private Transform m_PointFire;

	[SerializeField]
	private Transform m_FireBuzzer;

	private ParticleEmitter m_BuzzEmmit;

	[SerializeField]
	private Transform m_CrossHair;

	[SerializeField]
	private Transform m_Finger;

	private UITexture m_FingerSprite;

	private UITexture m_CrossHairSprite;

	private TweenColor m_FingerTween;

    private FingerColorState m_StateColorFinger = FingerColorState.invalid;

	[SerializeField]
	private TowerDefHandler m_MapHandler;

	[SerializeField]
	private Transform[] m_Bomb;

	/// <summary>
	/// With the defaults max_force is larger than min_force, so DownForce slides from max_force
	/// toward min_force as the drag deepens.
	/// </summary>
	[SerializeField]
	private float max_force = 41000f;

	[SerializeField]
	private float min_force = 10000f;

	[SerializeField]
	private UISprite m_Cannon;

	[SerializeField]
	private UISprite m_CarriageCentr;

	[SerializeField]
	private UISprite m_CarriageSide;

	[SerializeField]
	private UITexture m_Shell;

	[SerializeField]
	private Transform m_Dummy;

	[SerializeField]
	private Transform m_DummyCentr;

	[SerializeField]
	private float angle;

	private bool ShotReady;

	private bool ShootButtonStatus;

	private Vector3 MouseStartPoint = Vector3.zero;

	private Vector3 MouseEndPoint = Vector3.zero;

	private GunShotState _shotState = GunShotState.end;

	private bool isBala = true;

	private bool isShot = true;

	internal enum GunSide
	{
		left,
		centr,
		right
	}

	internal enum GunShotState
	{
		begin,
		shot,
		end
	}

	private GunSide _turnState = GunSide.centr;

	private List<EmitterState> m_BommEff = new List<EmitterState>();

	[SerializeField]
	private TrajectoryHandler m_trajectory;

	private float m_AngleCoof = 1f;

	private float screenCoof = 1f;

	private bool isAngle = true;



    private GunSide TurnState_
    {
        get
        {
            return _turnState;
        }
        set
        {
            // Acts only on a change, so assigning the same side every aiming frame does not toggle
            // the carriage objects again.
            if (_turnState != value)
            {
                _turnState = value;
                switch (_turnState)
                {
                case GunSide.centr:
                    m_CarriageCentr.gameObject.SetActiveRecursively(true);
                    m_CarriageSide.gameObject.SetActiveRecursively(false);
                    break;
                case GunSide.left:
                    m_CarriageCentr.gameObject.SetActiveRecursively(false);
                    m_CarriageSide.gameObject.SetActiveRecursively(true);
                    // Left reuses the side carriage mirrored by a negative X scale, and right
                    // restores the positive scale; both keep Y and force Z to 1.
                    m_CarriageSide.gameObject.transform.localScale = new Vector3(0f - Mathf.Abs(m_CarriageSide.gameObject.transform.localScale.x), m_CarriageSide.gameObject.transform.localScale.y, 1f);
                    break;
                case GunSide.right:
                    m_CarriageCentr.gameObject.SetActiveRecursively(false);
                    m_CarriageSide.gameObject.SetActiveRecursively(true);
                {
                    float num = Mathf.Abs(m_CarriageSide.gameObject.transform.localScale.x);
                    m_CarriageSide.gameObject.transform.localScale = new Vector3(num, m_CarriageSide.gameObject.transform.localScale.y, 1f);
                    break;
                }
                }
            }
        }
    }

	private void OnColorFingerFinish()
	{
        // Runs when the finger tween finishes. Only the release fade hides the finger, so the 0.1
        // s press fade-in leaves it visible.
        if(m_StateColorFinger == FingerColorState.release)
		{
			m_Finger.gameObject.SetActiveRecursively(false);
		}
	}

    private void OnHit(ParticleEmitter pi)
    {
        var _obj = (Transform)Instantiate(m_FireBuzzer);
		_obj.parent = m_PointFire;
		_obj.localScale = Vector3.one;
		_obj.localPosition = Vector3.zero;
        m_BuzzEmmit = _obj.GetComponent<ParticleEmitter>();
        m_BuzzEmmit.emit = true;
		EmitterState shootBomm = new EmitterState();
		shootBomm.m_pi = pi;
        // Unparenting keeps the emitter at its world position, and tracking it in m_BommEff lets
        // Update destroy it once its countdown drops below zero.
        pi.transform.parent = null;
		m_BommEff.Add(shootBomm);
    }

    private void Awake()
    {
        m_FingerSprite = m_Finger.GetComponentInChildren<UITexture>();
        m_CrossHairSprite = m_CrossHair.GetComponentInChildren<UITexture>();
        m_Finger.gameObject.SetActiveRecursively(false);
        m_CrossHair.gameObject.SetActiveRecursively(false);
        m_FingerTween = m_FingerSprite.GetComponent<TweenColor>();
        m_FingerTween.callWhenFinished = "OnColorFingerFinish";
    }

    private void Start()
    {
        screenCoof = Screen.height / 480f;
		// This is the screen-pixel anchor for every drag measurement. It is captured once, so
		// moving m_DummyCentr later does not move it.
		MouseStartPoint = Camera.main.WorldToScreenPoint(m_DummyCentr.transform.position);
		m_CarriageCentr.gameObject.SetActiveRecursively(true);
		m_CarriageSide.gameObject.SetActiveRecursively(false);
        m_trajectory.transform.position = UpPoint;
    }

	private void Update()
	{
        // Walks backwards so that RemoveAt does not shift entries that have not been visited yet.
        for (int i = m_BommEff.Count - 1; i >= 0; i--)
        {
            m_BommEff[i].time -= Time.deltaTime;
            if (m_BommEff[i].time < 0f)
            {
                Destroy(m_BommEff[i].m_pi.gameObject);
                m_BommEff.RemoveAt(i);
            }
        }
		if (ShootButtonStatus && ShotReady)
		{
			// DownForce reads m_AngleCoof before CalkAngleShotting updates it below, so the force
			// here comes from the previous aiming frame.
			float downForce = DownForce;
			// Both arguments are offsets from max_force. With the defaults 41000 and 10000, a
			// force of 25500 gives -15500 out of -31000, which is half way.
			m_ForceProgress.SetProgress(downForce - max_force, min_force - max_force);
			CalkAngleShotting();

			if(World.GetCharacter().ResourceStore.CountTrajectory > 0)
			{
				m_trajectory.gameObject.SetActiveRecursively(true);
				m_trajectory.Launch(UpPoint, GetCurentDir() * downForce, m_Dummy);
			}
			else
			{
				m_trajectory.gameObject.SetActiveRecursively(false);
			}
		}
        else
        {
            m_trajectory.gameObject.SetActiveRecursively(false);
        }
	}

    internal void EnableShot(bool en)
    {
        m_FingerSprite.color = m_CrossHairSprite.color = en ? Color.white : Color.red;
    }

	private void CalkAngleShotting()
	{
		Vector3 vector = MouseStartPoint - Input.mousePosition;
		vector.y *= 0.5f;
		float magnitude = vector.magnitude;
		Vector3 vector2 = Vector3.Normalize(vector);
		float num = Vector3.Dot(vector2, Vector3.right);
		float num2 = Mathf.Sign(num);
		if (Mathf.Abs(num) > 0.48f)
		{
            num = 0.48f * num2;
		}
		Vector3 rhs = new Vector3(0.0f, 1f);
        // Measures the angle from straight up and signs it by horizontal side. A drag straight
        // below the anchor gives 0 and a drag to its left gives -90. A drag straight above gives
        // -180, because Mathf.Sign(0) is 1, and the clamp turns that into -90.
        angle = -Vector3.Angle(rhs.normalized, vector2.normalized) * num2;
		angle = Mathf.Clamp(angle, -90f, 90f);
		// Beyond 80 degrees either way the shot is refused: isAngle is false, both markers turn
		// red and the preview is hidden. A release then resets the gun instead of firing.
		if (angle < -80f || angle > 80f)
		{
            isAngle = false;
		    EnableShot(false);
            m_trajectory.gameObject.SetActiveRecursively(false);
		}
		else
		{
            isAngle = true;
		    EnableShot(true);
            if(isBala)
            m_trajectory.gameObject.SetActiveRecursively(true);
		}
		m_Cannon.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
        m_trajectory.transform.position = UpPoint;
		GunSide eTurnState_ = TurnState_;
		// num, capped at ±0.48 above, picks the carriage: 0.45 selects right, -0.45 selects left,
		// and anything within ±0.4 selects centre.
		if (num > 0f && num > 0.4f)
		{
			eTurnState_ = GunSide.right;
		}
		else if (num < 0f && num < -0.4f)
		{
			eTurnState_ = GunSide.left;
		}
		else
		{
			eTurnState_ = GunSide.centr;
		}
		TurnState_ = eTurnState_;
		// A deeper downward drag raises the factor. An anchor at y 300 and a pointer at y 200 give
		// vector.y 50 and 3*50/300 = 0.5, so DownForce is 25500 with the default limits.
		// Mathf.Lerp clamps the factor, so 1 or more gives min_force and an upward drag gives
		// max_force.
		m_AngleCoof = 3f * vector.y / MouseStartPoint.y;
		m_CrossHair.localPosition = vector2 * vector.y * 4f;
		Vector3 v = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
		v.z = -1f;
		m_Finger.position = v;
	}

	private void ActivateGun()
	{
		ShotReady = true;
	}

	private void OnPress(bool pressed)
	{
	    if (pressed)
	    {
	        // A press arms aiming only if some hit within 1000 units belongs to an object named
	        // GunActivate, or if ShotReady was already set.
	        Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
	        RaycastHit[] array = Physics.RaycastAll(ray, 1000f);
	        if (array != null)
	        {
	            for (int i = 0; i < array.Length; i++)
	            {
	                if (!(array[i].collider == null) && array[i].collider.gameObject.name == "GunActivate")
	                {
	                    ShotReady = true;
	                    break;
	                }
	            }
	        }
	        if (ShotReady)
	        {
				ShootButtonStatus = true;
	            m_Finger.gameObject.SetActiveRecursively(true);
	            m_CrossHair.gameObject.SetActiveRecursively(true);
	            TweenColor.Begin(m_FingerSprite.gameObject, 0.1f, Color.white);
	            m_StateColorFinger = FingerColorState.press;
	        }
	    }
	    else
	    {
	        if (!ShootButtonStatus)
	        {
	            return;
	        }
	        ShotReady = false;
	        ShootButtonStatus = false;
	        MouseEndPoint = Input.mousePosition;
	        m_CrossHair.gameObject.SetActiveRecursively(false);
	        // Fires only if the last aiming frame left the angle within ±80. The bomb index comes
	        // from the map handler's current selection.
	        if (isAngle)
	        {
	            CreateBomb(m_MapHandler.m_CurrSelectedBomb);
	        }
	        else
	        {
	            ResetGun();
	        }
	        m_ForceProgress.SetProgress(0f, min_force);
	        TweenColor.Begin(m_FingerSprite.gameObject, 0.5f, new Color(0f, 0f, 0f, 0f));
	        m_StateColorFinger = FingerColorState.release;
	    }
	}

	private float DownForce
	{
		get
		{
			return Mathf.Lerp(max_force, min_force, m_AngleCoof);
		}
	}

	private Vector3 UpPoint
	{
		get
		{
			return m_Dummy.TransformPoint(Vector3.zero);
		}
	}

	private void CreateBomb(int id)
	{
        if(World.GetCharacter().ResourceStore.CountTrajectory > 0)
        {
            m_MapHandler.battleStats.WeaponCount++;
            World.GetCharacter().ResourceStore.CountTrajectory--;
        }
		Vector3 upPoint = UpPoint;
		Transform transform = (Transform)Instantiate(m_Bomb[id], upPoint, base.transform.localRotation);
		transform.parent = base.transform;
		transform.localScale = Vector3.one;
		transform.position = upPoint;
		BombHandler component = transform.GetComponent<BombHandler>();
		// A prefab with a BombHandler on its root is launched as a single projectile. Otherwise
		// every BombHandler below the root is launched as one group.
		if (component != null)
		{
		    if(id == 0)
                World.PlayFx("mg_dragon_shot");
		    if(id == 1)
                World.PlayFx("mg_dragon_shot_fire");
			component.Init(m_MapHandler.transform, DownForce * GetCurentDir(), EGameType.pirates);
			m_MapHandler.addShoot(component);
		}
		else
		{
            World.PlayFx("mg_dragon_shot");
			// All children share one group ID. Each gets 1 to 1.5 times DownForce, so 25500
			// becomes 25500..38250, and a direction jittered by up to ±0.05 in X and Y and then
			// renormalised.
			int iD = DragonMapHandler.GetID();
			BombHandler[] componentsInChildren = transform.GetComponentsInChildren<BombHandler>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].m_groudID = iD;
				componentsInChildren[i].m_FirstClick = true;
				float num = DownForce * UnityEngine.Random.Range(1f, 1.5f);
				Vector3 vector = GetCurentDir();
				vector.x += UnityEngine.Random.Range(-0.05f, 0.05f);
				vector.y += UnityEngine.Random.Range(-0.05f, 0.05f);
				componentsInChildren[i].Init(m_MapHandler.transform, vector.normalized * num, EGameType.pirates);
				this.m_MapHandler.addShoot(componentsInChildren[i]);
			}
		}
        ResetGun();
	    // Ammo is charged by the map handler's current selection, not by id. Selection 1 costs
	    // Bomb1, selection 2 costs Bomb2, and selection 0 costs nothing here.
	    if(m_MapHandler.m_CurrSelectedBomb == 1)
        {
            m_MapHandler.battleStats.FireCount++;
            World.GetCharacter().ResourceStore.Bomb1--;
        }
        if(m_MapHandler.m_CurrSelectedBomb == 2)
        {
            m_MapHandler.battleStats.ShotCount++;
            World.GetCharacter().ResourceStore.Bomb2--;
        }
	}

	private Vector3 GetCurentDir()
	{
		// Points from the finger's local position at z 0 to the crosshair's local position pushed
		// to z 1000. The result runs mostly along +Z, tilted by the XY offset: a finger at the
		// origin and a crosshair at (0,200) give about (0, 0.196, 0.981).
		Vector3 localPosition = m_Finger.localPosition;
		localPosition.z = 0f;
		Vector3 localPosition2 = m_CrossHair.localPosition;
		localPosition2.z = 1000f;
		Vector3 normalized = (localPosition2 - localPosition).normalized;
		return normalized;
	}

	private void OnDestroy()
	{
		// Destroys the TrajectoryHandler component, whose own OnDestroy then destroys its dot
		// sprites.
		Destroy(m_trajectory);
	}

	private void ResetGun()
	{
		TurnState_ = GunSide.centr;
		TweenRotation.Begin(m_Cannon.gameObject, 0.2f, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
		_shotState = GunShotState.begin;
	}

	private void OnResetDone()
	{
		// Shows the centre carriage without touching _turnState, so the change check in TurnState_
		// still compares against the previous side.
		m_CarriageCentr.gameObject.SetActiveRecursively(true);
		m_CarriageSide.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Each call advances one step: begin to shot raises the cannon, and shot to end lowers it and
	/// resets the gun.
	/// </summary>
	private void OnShot()
	{
		if (_shotState == GunShotState.begin)
		{
			_shotState = GunShotState.shot;
			TweenPosition.Begin(m_Cannon.gameObject, 0.2f, Vector3.up * 20f);
		}
		else if (_shotState == GunShotState.shot)
		{
			_shotState = GunShotState.end;
			TweenPosition.Begin(m_Cannon.gameObject, 0.2f, Vector3.zero);
		}
		// Runs in the same call that reaches end and resets the state to begin. Because _shotState
		// starts at end, the first call only resets.
		if (_shotState == GunShotState.end)
		{
			ResetGun();
		}
	}

	public void SetDamage(EHitTarget targ, BombHandler bh)
	{
	}
}
