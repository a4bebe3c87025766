using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dragon of the battle map: its state from the server's "dragon" table (name, skin, item,
/// health), its phase, and how it flies between the map's fly points, lands, turns, shoots and
/// leaves.
/// </summary>
[Serializable]
internal class DragonAI
{
	internal enum EDragonPhase
	{
		phase_1,
		phase_2,
		phase_3,
		phase_4,
		death
	}

	[SerializeField]
	private float m_Speed = 50f;
	/// <summary>
	/// Seconds between the dragon's fireballs.
	/// </summary>
	[SerializeField]
	private float m_ShotPeriod = 8f;

	internal EDragonPhase m_CurrPhase = EDragonPhase.phase_1;
	internal bool m_IsDie;
	internal EventHandler m_DragonShot;
	internal ProgressCallback m_DragonHealthChanged;
	internal ProgressCallback m_DragonMaxHealthChanged;
	internal NameCallback m_DragonNameChanged;
	internal IntCallback m_DragonSkinChanged;
	internal string CurrItem = string.Empty;

	private DragonFlyHandler m_Fly;
	private List<FlyPointHandler> m_Points = new List<FlyPointHandler>();
	private PreLandingPoint[] m_PreLandingPoints = new PreLandingPoint[0];
	private int m_Point;
	private float m_ShotTimer;
	private int m_Health;
	private int m_MaxHealth;
	private int m_Skin;
	private int m_AnswersPack;
	private string m_Name = string.Empty;

	internal int CurrHealth
	{
		get
		{
			return m_Health;
		}
		set
		{
			int old = m_Health;
			m_Health = Mathf.Max(value, 0);
			m_CurrPhase = GetPhase();
			if (old != m_Health && m_DragonHealthChanged != null)
			{
				m_DragonHealthChanged(old, m_Health);
			}
		}
	}

	/// <summary>
	/// The fly points are the map's points that are no landing point of a pre-landing point.
	/// </summary>
	internal void Init(DragonFlyHandler fly)
	{
		m_Fly = fly;
		m_IsDie = false;
		m_ShotTimer = m_ShotPeriod;
		m_PreLandingPoints = fly.m_MapHandler.GetComponentsInChildren<PreLandingPoint>();
		List<FlyPointHandler> landing = new List<FlyPointHandler>();
		foreach (PreLandingPoint point in m_PreLandingPoints)
		{
			landing.Add(point.m_LandingPoint);
		}
		m_Points.Clear();
		foreach (FlyPointHandler point in fly.m_MapHandler.GetComponentsInChildren<FlyPointHandler>())
		{
			if (!landing.Contains(point))
			{
				m_Points.Add(point);
			}
		}
		m_Point = 0;
	}

	/// <summary>
	/// Reads "name", "skin", "item", "max_health", "health" and "answers_pack"; each change is
	/// told to the map.
	/// </summary>
	internal void Update(Dictionary<string, object> tbl)
	{
		if (tbl.ContainsKey("name") && (string)tbl["name"] != m_Name)
		{
			m_Name = (string)tbl["name"];
			if (m_DragonNameChanged != null)
			{
				m_DragonNameChanged(m_Name);
			}
		}
		if (tbl.ContainsKey("skin") && (int)tbl["skin"] != m_Skin)
		{
			m_Skin = (int)tbl["skin"];
			if (m_DragonSkinChanged != null)
			{
				m_DragonSkinChanged(m_Skin);
			}
		}
		if (tbl.ContainsKey("item"))
		{
			CurrItem = (string)tbl["item"];
		}
		if (tbl.ContainsKey("answers_pack"))
		{
			m_AnswersPack = (int)tbl["answers_pack"];
		}
		if (tbl.ContainsKey("max_health") && (int)tbl["max_health"] != m_MaxHealth)
		{
			int old = m_MaxHealth;
			m_MaxHealth = (int)tbl["max_health"];
			if (m_DragonMaxHealthChanged != null)
			{
				m_DragonMaxHealthChanged(old, m_MaxHealth);
			}
		}
		if (tbl.ContainsKey("health"))
		{
			CurrHealth = (int)tbl["health"];
		}
	}

	/// <summary>
	/// How many hits the map gathers before it reports them.
	/// </summary>
	internal int GetAnswersPack()
	{
		return m_AnswersPack;
	}

	/// <summary>
	/// A quarter of the health per phase; no health left is death.
	/// </summary>
	private EDragonPhase GetPhase()
	{
		if (m_Health <= 0)
		{
			return EDragonPhase.death;
		}
		if (m_MaxHealth <= 0)
		{
			return EDragonPhase.phase_1;
		}
		int quarter = 4 * m_Health / m_MaxHealth;
		return quarter >= 3 ? EDragonPhase.phase_1 : quarter == 2 ? EDragonPhase.phase_2 : quarter == 1 ? EDragonPhase.phase_3 : EDragonPhase.phase_4;
	}

	/// <summary>
	/// Green while strong, then yellow, orange and red.
	/// </summary>
	internal Color GetHealthBarColor()
	{
		switch (m_CurrPhase)
		{
		case EDragonPhase.phase_1:
			return Color.green;
		case EDragonPhase.phase_2:
			return Color.yellow;
		case EDragonPhase.phase_3:
			return new Color(1f, 0.5f, 0f);
		default:
			return Color.red;
		}
	}

	/// <summary>
	/// One frame of flight: towards the current fly point, on to the next on arrival; the
	/// fireball is asked for when its time has come and the map lets the dragon shoot.
	/// </summary>
	internal void Fly()
	{
		m_ShotTimer -= Time.deltaTime;
		if (m_ShotTimer <= 0f && DragonMapHandler.CanDragonShoot())
		{
			m_ShotTimer = m_ShotPeriod;
			if (m_DragonShot != null)
			{
				m_DragonShot(this, null);
			}
		}
		if (m_Points.Count == 0)
		{
			return;
		}
		Transform dragon = m_Fly.transform;
		Vector3 target = m_Points[m_Point].transform.localPosition;
		dragon.localPosition = Vector3.MoveTowards(dragon.localPosition, target, Time.deltaTime * m_Speed);
		if ((dragon.localPosition - target).magnitude < 1f)
		{
			m_Point = (m_Point + 1) % m_Points.Count;
			DragonRotAngle(m_Points[m_Point].transform.localPosition - dragon.localPosition, false);
		}
	}

	/// <summary>
	/// Each shot of the player brings the dragon's next fireball a second nearer.
	/// </summary>
	internal void DecreasePos()
	{
		m_ShotTimer -= 1f;
	}

	/// <summary>
	/// Turns the dragon to fly along dir: a turn clip is queued whose message flips the map's
	/// scale, unless a turn is already under way or the dragon faces that way. Leaving, the
	/// dragon turns at once.
	/// </summary>
	internal void DragonRotAngle(Vector3 dir, bool away)
	{
		DragonMapHandler map = m_Fly.m_MapHandler;
		DragonMapHandler.CurrScaleState facing = dir.x < 0f ? DragonMapHandler.CurrScaleState.reverse : DragonMapHandler.CurrScaleState.normal;
		if (map.IsScaleTurning || map.MCurrScaleState == facing)
		{
			return;
		}
		map.IsScaleTurning = true;
		FlyPointAnimData turn = new FlyPointAnimData();
		turn.m_StateAnim = EDragonAnim.idle_turn;
		turn.m_Time = away ? 0.1f : 0.8f;
		turn.m_Position = m_Fly.transform.localPosition;
		turn.m_Function = "OnScaleAfterTurn";
		turn.m_DragonRot = map.MCurrScaleState;
		m_Fly.animQueue.Enqueue(turn);
		m_Fly.TryAdvanceAnimation();
	}

	/// <summary>
	/// A pre-landing point picked at random; the dragon flies there, then lands on its landing
	/// point.
	/// </summary>
	internal PreLandingPoint PrepareForLanding()
	{
		return m_PreLandingPoints[UnityEngine.Random.Range(0, m_PreLandingPoints.Length)];
	}

	/// <summary>
	/// Back in the air after a landing: the flight goes on from the nearest fly point.
	/// </summary>
	internal void OnTakeOffDone()
	{
		float best = float.MaxValue;
		for (int i = 0; i < m_Points.Count; i++)
		{
			float distance = (m_Points[i].transform.localPosition - m_Fly.transform.localPosition).magnitude;
			if (distance < best)
			{
				best = distance;
				m_Point = i;
			}
		}
	}

	/// <summary>
	/// Where the beaten or departing dragon flies to: straight up, out of the map.
	/// </summary>
	internal Vector3 DragonAway()
	{
		return m_Fly.transform.localPosition + Vector3.up * 1000f;
	}

	/// <summary>
	/// The map is closing: nobody is told about the dragon any more.
	/// </summary>
	internal void Destroy()
	{
		m_DragonShot = null;
		m_DragonHealthChanged = null;
		m_DragonMaxHealthChanged = null;
		m_DragonNameChanged = null;
		m_DragonSkinChanged = null;
	}
}
