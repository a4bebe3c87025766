/*
 * Steers a monster group along a looping chain of fly points and shows its combined health. Init
 * must supply the path, live count and per-monster health before Start runs. Start keeps only that
 * many monsters, hooks their Killed events and picks the first pair of points. Update then calls
 * Move each frame, and each death lowers the bar until the last one destroys the group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GroupHandler : MonoBehaviour
{
	[SerializeField]
	private UIProgressBarColored m_HealthBar;

	[SerializeField]
	private MonstrHandler[] m_Monstrs;

	private int m_CountMonstrs;

	private float m_MonstHealth;

	private List<FlyPointHandler> m_FlyPoints;

	private int m_StPosIter;

	private Vector3 currentPos;

	private Vector3 nextPos;

	/// <summary>
	/// Position where the current leg began; Move measures progress from here toward nextPos.
	/// </summary>
	private Vector3 Dam;

	private float maxDist;

	private float PassDist;

	private Vector3 Dir;

	private float Speed;

	private float MoveSpeed;

	public GroupHandler()
	{
		currentPos = UnityEngine.Vector3.zero;
		nextPos = UnityEngine.Vector3.zero;
		Dam = UnityEngine.Vector3.zero;
		maxDist = 100f;
		Dir = UnityEngine.Vector3.up;
		Speed = 5f;
		MoveSpeed = 5f;
	}

	internal void Init(List<FlyPointHandler> m_points, int count, float health)
	{
		m_FlyPoints = m_points;
		m_CountMonstrs = count;
		m_MonstHealth = health;
	}

	private void MonstrDied(object sender, EventArgs e)
	{
		m_CountMonstrs--;
		if (World.UseDebugLog)
		{
			UnityEngine.Debug.Log(("COUNT ---- " + m_CountMonstrs));
		}
		if (m_CountMonstrs <= 0)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		else
		{
			m_HealthBar.SetValue((int)((m_CountMonstrs * m_MonstHealth)));
		}
	}

	private void Start()
	{
		// Bar range is count times health, e.g. 4 monsters of 25 health give 100, and each death
		// removes one share.
		var num = (int)((m_CountMonstrs * m_MonstHealth));
		m_HealthBar.SetMaxValue(num);
		m_HealthBar.SetValue(num);
		for (var index = 0; index < m_Monstrs.Length; index++)
		{
			// Array slots past the live count are destroyed, so only subscribed monsters remain.
			if (index < m_CountMonstrs)
			{
				m_Monstrs[index].Killed += MonstrDied;
			}
			else
			{
				UnityEngine.Object.Destroy(m_Monstrs[index].gameObject);
			}
		}
		Dam = transform.localPosition;
		m_StPosIter = 0;
		// Pre-increments to 1, so the first targets are points 1 and 2 (wrapping), not point 0.
		var list = GetNextTwoPoints(m_StPosIter += 1);
		nextPos = list[0];
		currentPos = list[1];
		Dir = (nextPos - transform.localPosition).normalized;
	}

	private void Update()
	{
		Move();
	}

	/// <summary>
	/// Returns the points at index and index+1, wrapping each past the end to 0 and resetting
	/// m_StPosIter. For example, with 3 points an index of 2 gives points 2 and 0. The list must
	/// not be empty.
	/// </summary>
	private List<Vector3> GetNextTwoPoints(int index)
	{
		var list = new List<UnityEngine.Vector3>();
		if (index >= m_FlyPoints.Count)
		{
			m_StPosIter = 0;
			index = 0;
		}
		var localPosition = m_FlyPoints[index].transform.localPosition;
		index++;
		if (index >= m_FlyPoints.Count)
		{
			m_StPosIter = 0;
			index = 0;
		}
		var localPosition2 = m_FlyPoints[index].transform.localPosition;
		list.Add(localPosition);
		list.Add(localPosition2);
		return list;
	}

	internal void Move()
	{
		var vector = currentPos - transform.localPosition;
		var vector2 = nextPos - transform.localPosition;
		// Within 100 units of the second point the leg ends and the pair shifts by one.
		if (vector.magnitude <= maxDist)
		{
			Dam = transform.localPosition;
			m_StPosIter++;
			var list = GetNextTwoPoints(m_StPosIter);
			nextPos = list[0];
			currentPos = list[1];
		}
		else
		{
			var normalized = vector2.normalized;
			var normalized2 = vector.normalized;
			// Fraction of the leg covered, e.g. 50 of 200 units gives 0.25, so Dir leans mostly
			// toward nextPos and turns toward currentPos as the group advances.
			PassDist = (transform.localPosition - Dam).magnitude / (nextPos - Dam).magnitude;
			Dir = UnityEngine.Vector3.Lerp(normalized, normalized2, UnityEngine.Mathf.Clamp01(PassDist));
		}
		Dir.Normalize();
		// Speed and MoveSpeed multiply, giving 25 units per second at the defaults.
		transform.localPosition += Dir * UnityEngine.Time.deltaTime * Speed * MoveSpeed;
	}
}
