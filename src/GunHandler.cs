/*
 * Runs a drag-to-aim cannon. A press on the collider named "GunActivate" arms it. While the press
 * is held, each Update turns the pointer's offset from the cannon's screen point into a barrel
 * angle, a carriage sprite, a crosshair offset and a launch force, and previews the path while
 * trajectory stock remains. On release it fires the selected bomb prefab if the map handler
 * allows, the angle is inside the corridor and the dragon AI still has health; otherwise the gun
 * resets. Hit emitters are parented to the map and destroyed when their EmitterState timer runs
 * out.
 */
using System.Collections.Generic;

using UnityEngine;

public class GunHandler : MonoBehaviour, IShot
{
	//============================================== variables
	[SerializeField]
	DragonForceProgressHandle m_ForceProgress;

	[SerializeField]
	Transform m_PointFire;

	[SerializeField]
	Transform m_FireBuzzer;

	ParticleEmitter m_pifire;

	[SerializeField]
	Transform m_CrossHair;

	[SerializeField]
	Transform m_Finger;

	UITexture m_FingerTextr;
	UITexture m_CrossHairTextr;

	TweenColor m_FingerTextrColor;

	public enum FingerColorState { press, release, invalid };

	FingerColorState m_FingerColorState = FingerColorState.invalid;

	[SerializeField]
	DragonMapHandler m_MapHandler;

	[SerializeField]
	Transform[] m_Bomb;

	[SerializeField]
	float max_force = 41000f;

	[SerializeField]
	float min_force = 10000f;

	[SerializeField]
	UISprite m_Cannon;

	[SerializeField]
	UISprite m_CarriageCentr;

	[SerializeField]
	UISprite m_CarriageSide;

	[SerializeField]
	UITexture m_Shell;

	[SerializeField]
	Transform m_Dummy;

	[SerializeField]
	Transform m_DummyCentr;

	[SerializeField]
	float angle;

	bool activate;

	bool bMouseDown;

	Vector3 StartMousePos;

	Vector3 EndMousePos;

	internal enum CarriageSide { left, centr, right, };

	CarriageSide m_CarriageRotationSide = CarriageSide.centr;

	/// <summary>
	/// Setting a different side swaps which carriage sprite is active. Left and right share one
	/// side sprite, mirrored by the sign of its x scale (negative for left, positive for right).
	/// Setting the current value again changes nothing, so calling it every frame does not
	/// reactivate sprites.
	/// </summary>
	CarriageSide m_CurrCarriageRotationSide
	{
		get
		{
			return m_CarriageRotationSide;
		}
		set
		{
			if (m_CarriageRotationSide != value)
			{
				m_CarriageRotationSide = value;
				switch (m_CarriageRotationSide)
				{
				case CarriageSide.centr:
					{
						m_CarriageCentr.gameObject.SetActiveRecursively(true);
						m_CarriageSide.gameObject.SetActiveRecursively(false);
					}
					break;
				case CarriageSide.left:
					{
						m_CarriageCentr.gameObject.SetActiveRecursively(false);
						m_CarriageSide.gameObject.SetActiveRecursively(true);
						m_CarriageSide.gameObject.transform.localScale = new Vector3(-Mathf.Abs(m_CarriageSide.gameObject.transform.localScale.x), m_CarriageSide.gameObject.transform.localScale.y, 1);
					}
					break;
				case CarriageSide.right:
					{
						m_CarriageCentr.gameObject.SetActiveRecursively(false);
						m_CarriageSide.gameObject.SetActiveRecursively(true);
						float newx = Mathf.Abs(m_CarriageSide.gameObject.transform.localScale.x);
						m_CarriageSide.gameObject.transform.localScale = new Vector3(newx, m_CarriageSide.gameObject.transform.localScale.y, 1);
					}
					break;
				}
			}
		}
	}

	float m_DistCoeffMod = 1;

	/// <summary>
	/// Lerp factor for getForce. It is set in CheckMaxAngle from the vertical drag, scaled by the
	/// cannon's screen height.
	/// </summary>
	float m_MoveYCoeff = 1;

	bool m_ShotEnable = true;

	/// <summary>
	/// False while the barrel angle is beyond plus or minus 80 degrees; a release in that state
	/// resets the gun instead of firing.
	/// </summary>
	bool m_ShootCorridor = true;

	internal enum ShotState { begin, shot, end };

	/// <summary>
	/// Stepped by OnShot through begin, shot and end, and put back to begin by ResetGun.
	/// </summary>
	ShotState m_ShotPos = ShotState.end;

	List<EmitterState> m_deltaimplist = new List<EmitterState>();

	[SerializeField]
	TrajectoryHandler m_trajectory;


	//============================================== base class events
	void OnColorFingerFinish()
	{
		// Runs as the tween callback named in Awake. It hides the finger only after the release
		// fade, not after the press tween.
		if (m_FingerColorState == FingerColorState.release)
		{
			m_Finger.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Starts a fire buzzer emitting at the fire point, then moves the hit emitter under the map
	/// and queues it for timed destruction in Update.
	/// </summary>
	void OnHit(ParticleEmitter pi)
	{
		Transform t = Object.Instantiate(m_FireBuzzer) as Transform;

		t.parent = m_PointFire;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;

		m_pifire = t.GetComponent<ParticleEmitter>();
		m_pifire.emit = true;

		EmitterState boom = new EmitterState();
		boom.m_pi = pi;
		pi.transform.parent = m_MapHandler.transform;
		m_deltaimplist.Add(boom);
	}

	void Awake()
	{
		m_FingerTextr = m_Finger.GetComponentInChildren<UITexture>();
		m_CrossHairTextr = m_CrossHair.GetComponentInChildren<UITexture>();
		m_Finger.gameObject.SetActiveRecursively(false);
		m_CrossHair.gameObject.SetActiveRecursively(false);

		m_FingerTextrColor = m_FingerTextr.GetComponent<TweenColor>();
		m_FingerTextrColor.callWhenFinished = "OnColorFingerFinish";
	}

	void Start()
	{
		m_DistCoeffMod = Screen.height / 480f;
		// Aim origin: all drag offsets in CheckMaxAngle are measured from this screen point.
		StartMousePos = Camera.main.WorldToScreenPoint(m_DummyCentr.transform.position);
		m_CarriageCentr.gameObject.SetActiveRecursively(true);
		m_CarriageSide.gameObject.SetActiveRecursively(false);
		m_trajectory.transform.position = pos();
	}


	void Update()
	{
		// Iterates backward so that RemoveAt does not skip the following entry.
		for (int i = m_deltaimplist.Count - 1; i >= 0; i--)
		{
			m_deltaimplist[i].time -= Time.deltaTime;
			if (m_deltaimplist[i].time < 0)
			{
				Object.Destroy(m_deltaimplist[i].m_pi.gameObject);
				m_deltaimplist.RemoveAt(i);
			}
		}
		if (bMouseDown && activate)
		{
			float force = getForce();
			// Both arguments are zero or negative: a force of 41000 gives 0 and -31000, and a
			// force of 10000 gives -31000 and -31000.
			m_ForceProgress.SetProgress(force - max_force, min_force - max_force);

			CheckMaxAngle(); // convert mouse position in dragon shot parametrs

			if (World.GetCharacter().ResourceStore.CountTrajectory > 0)
			{
				m_trajectory.gameObject.SetActiveRecursively(true);
				m_trajectory.Launch(pos(), getStartForce() * force, m_Dummy);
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

	public void EnableShot(bool en)
	{
		UITexture fing = m_CrossHairTextr;

		Color c = en ? Color.white : Color.red;
		m_FingerTextr.color = c;
		fing.color = c;
	}

	/// <summary>
	/// Example: start (200,100) and mouse (100,40) give delta (100,30) after halving, normalized to
	/// about (0.958,0.287). That yields an angle of about -73 degrees (corridor open), the right
	/// carriage, and m_MoveYCoeff 1.2.
	/// </summary>
	void CheckMaxAngle()
	{
		// Find direction
		Vector3 delta = StartMousePos - Input.mousePosition;

		delta.y = delta.y * 0.5f;
		float distToPos = delta.magnitude;

		Vector3 mouseDelta = Vector3.Normalize(delta);
		float angX = Vector3.Dot(mouseDelta, Vector3.right);
		float sign = Mathf.Sign(angX);

		// The clamped angX only feeds the carriage thresholds below; the barrel angle uses
		// mouseDelta directly.
		if (Mathf.Abs(angX) > 0.48f)
		{
			angX = 0.48f * sign;
		}

		Vector3 upVector = new Vector3(0, 1);

		// Vector3.Angle is unsigned (0 to 180), so multiplying by the sign of x makes left and
		// right drags turn opposite ways. Mathf.Sign(0) is 1.
		angle = -Vector3.Angle(upVector.normalized, mouseDelta.normalized) * sign;

		// A pointer above the cannon gives angles past 90, which clamp to plus or minus 90 and
		// fall outside the corridor.
		angle = Mathf.Clamp(angle, -90, 90);

		if (angle < -80 || angle > 80)
		{
			m_ShootCorridor = false;
			EnableShot(false);
			m_trajectory.gameObject.SetActiveRecursively(false);
		}
		else
		{
			m_ShootCorridor = true;
			EnableShot(true);

			// The preview reappears only while m_ShotEnable is set.
			if (m_ShotEnable)
			{
				m_trajectory.gameObject.SetActiveRecursively(true);
			}
		}

		m_Cannon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));

		m_trajectory.transform.position = pos();

		CarriageSide newSide = m_CurrCarriageRotationSide;

		if (angX > 0 && angX > 0.4f)
		{
			newSide = CarriageSide.right;
		}
		else if (angX < 0 && angX < -0.4f)
		{
			newSide = CarriageSide.left;
		}
		else
		{
			newSide = CarriageSide.centr;
		}

		m_CurrCarriageRotationSide = newSide;

		// Mathf.Lerp clamps this factor to 0..1. A pointer at or above the cannon gives max_force;
		// a raw downward drag of half StartMousePos.y or more gives min_force.
		m_MoveYCoeff = 4 * delta.y / StartMousePos.y;

		// The crosshair's direction from the finger becomes the launch direction in getStartForce.
		m_CrossHair.localPosition = mouseDelta * delta.y * 4;

		Vector3 wp = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
		wp.z = -1;
		m_Finger.position = wp;

	}

	//============================================== own
	void ActivateGun()
	{
		activate = true;
	}

	/// <summary>
	/// A press arms the gun through the raycast or an earlier ActivateGun. A release acts only if
	/// its press was armed.
	/// </summary>
	void OnPress(bool pressed)
	{
		if (pressed)
		{
			// check , click not click but "SightButtonClick"
			Ray r = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hit = Physics.RaycastAll(r, 1000);
			if (hit != null)
			{
				for (int i = 0; i < hit.Length; ++i)
				{
					if (hit[i].collider != null)
						if (hit[i].collider.gameObject.name == "GunActivate")
						// click on sight button
						{
							m_MapHandler.Closetoolip();
							activate = true;
							break;
						}
				}
			}

			if (activate)
			{
				bMouseDown = true;
				m_Finger.gameObject.SetActiveRecursively(true);
				m_CrossHair.gameObject.SetActiveRecursively(true);
				TweenColor.Begin(m_FingerTextr.gameObject, 0.1f, Color.white);
				m_FingerColorState = FingerColorState.press;
			}
		}
		else
		{
			if (bMouseDown)
			{
				activate = false;
				bMouseDown = false;
				EndMousePos = Input.mousePosition;
				m_CrossHair.gameObject.SetActiveRecursively(false);

				// Firing needs the map's permission, an open corridor and a living dragon AI;
				// otherwise the gun only resets.
				if (m_MapHandler.CanFire() && m_ShootCorridor && m_MapHandler.m_DragonFly.m_AI.CurrHealth > 0)
				{
					Shot(m_MapHandler.m_CurrSelectedBomb);
				}
				else
				{
					ResetGun();
				}


				// Fades the finger to transparent, and OnColorFingerFinish then hides it.
				m_ForceProgress.SetProgress(0, min_force);
				TweenColor.Begin(m_FingerTextr.gameObject, 0.5f, new Color(0, 0, 0, 0));
				m_FingerColorState = FingerColorState.release;
			}
		}
	}

	/// <summary>
	/// Example: m_MoveYCoeff 0.4 gives 41000 + (10000 - 41000) * 0.4 = 28600. A deeper drag
	/// therefore lowers the force.
	/// </summary>
	float getForce()
	{
		return Mathf.Lerp(max_force, min_force, m_MoveYCoeff);
	}

	/// <summary>
	/// World position of the dummy's origin, where the preview starts and bombs spawn.
	/// </summary>
	Vector3 pos()
	{
		return m_Dummy.TransformPoint(Vector3.zero);
	}

	/// <summary>
	/// id indexes m_Bomb and is cast to AttackKind.
	/// </summary>
	void Shot(int id)
	{
		// One trajectory charge is spent per shot while stock is positive. The correction flag
		// ends true whatever it held before.
		if (World.GetCharacter().ResourceStore.CountTrajectory > 0)
		{
			m_MapHandler.battleStats.WeaponCount += 1;

			m_MapHandler.m_UseCorrectionTraj = false;

			World.GetCharacter().ResourceStore.CountTrajectory--;

			m_MapHandler.m_UseCorrectionTraj = true;
		}

		Vector3 p = pos();

		Transform b = Object.Instantiate(m_Bomb[id], p, transform.localRotation) as Transform;
		b.parent = transform;
		b.localScale = Vector3.one;
		b.position = p;

		BombHandler boomb = b.GetComponent<BombHandler>();

		// A prefab with BombHandler on its root is a single bomb; otherwise each child BombHandler
		// is launched as one group.
		if (boomb != null)
		{
			if (id == 0)
				World.PlayFx("mg_dragon_shot");
			if (id == 1)
				World.PlayFx("mg_dragon_shot_fire");

			boomb.m_Bomb = new HitData();
			boomb.m_Bomb.m_weapon = (AttackKind)id;
			boomb.m_OnDestroy += m_MapHandler.OnBombExploded;
			boomb.Init(m_MapHandler.transform, getForce() * getStartForce(), EGameType.dragon);
			m_MapHandler.AddEmitParticle(boomb);
		}
		else
		{
			World.PlayFx("mg_dragon_shot");
			// All children share one group ID. Each child gets 1 to 1.5 times the force and a
			// direction jittered by up to 0.05 in x and y, then renormalized.
			int id_g = DragonMapHandler.GetID();
			BombHandler[] bombs = b.GetComponentsInChildren<BombHandler>();
			HitData item = new HitData();
			item.m_weapon = (AttackKind)id;
			for (int i = 0; i < bombs.Length; ++i)
			{
				bombs[i].m_Bomb = item;
				bombs[i].m_OnDestroy += m_MapHandler.OnBombExploded;
				bombs[i].m_groudID = id_g;
				bombs[i].m_FirstClick = true;

				float curr_force = getForce() * Random.Range(1f, 1.5f);

				Vector3 sp = getStartForce();

				sp.x += Random.Range(-0.05f, 0.05f);
				sp.y += Random.Range(-0.05f, 0.05f);

				bombs[i].Init(m_MapHandler.transform, curr_force * sp.normalized, EGameType.dragon);
				m_MapHandler.AddEmitParticle(bombs[i]);
			}
		}


		ResetGun();
		m_MapHandler.m_DragonFly.m_AI.DecreasePos();

		// Decr bomb
		if (m_MapHandler.m_CurrSelectedBomb == 1)
		{
			m_MapHandler.battleStats.FireCount += 1;

			m_MapHandler.m_UseCorrectionB1 = false;

			World.GetCharacter().ResourceStore.Bomb1--;

			m_MapHandler.m_UseCorrectionB1 = true;
		}

		if (m_MapHandler.m_CurrSelectedBomb == 2)
		{
			m_MapHandler.battleStats.ShotCount += 1;

			m_MapHandler.m_UseCorrectionB2 = false;

			World.GetCharacter().ResourceStore.Bomb2--;

			m_MapHandler.m_UseCorrectionB2 = true;
		}
	}

	/// <summary>
	/// Finger z is forced to 0 and crosshair z to the dragon's local z, so the direction gains
	/// depth toward the dragon. Finger (0,0,0) and crosshair (3,4,0) with dragon z 0 give
	/// (0.6,0.8,0).
	/// </summary>
	Vector3 getStartForce()
	{
		Vector3 vLocal = m_Finger.localPosition;
		vLocal.z = 0;
		Vector3 vLocalCross = m_CrossHair.localPosition;
		vLocalCross.z = m_MapHandler.m_DragonFly.transform.localPosition.z;
		Vector3 er = (vLocalCross - vLocal).normalized;

		return er;
	}


	void OnDestroy()
	{
		Destroy(m_trajectory);
	}

	void ResetGun()
	{
		m_CurrCarriageRotationSide = CarriageSide.centr;
		TweenRotation.Begin(m_Cannon.gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 0, 0)));
		m_ShotPos = ShotState.begin;
	}

	/// <summary>
	/// Restores the centre sprite directly, leaving m_CarriageRotationSide unchanged.
	/// </summary>
	void OnResetDone()
	{
		m_CarriageCentr.gameObject.SetActiveRecursively(true);
		m_CarriageSide.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// First call raises the cannon 20 units. The second call lowers it and, since the end check
	/// follows, also resets the sequence to begin.
	/// </summary>
	void OnShot()
	{
		if (m_ShotPos == ShotState.begin)
		{
			m_ShotPos = ShotState.shot;
			TweenPosition.Begin(m_Cannon.gameObject, 0.2f, Vector3.up * 20);
		}
		else if (m_ShotPos == ShotState.shot)
		{
			m_ShotPos = ShotState.end;
			TweenPosition.Begin(m_Cannon.gameObject, 0.2f, Vector3.zero);
		}
		if (m_ShotPos == ShotState.end)
		{
			ResetGun();
		}
	}
}
