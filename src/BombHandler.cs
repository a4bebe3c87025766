using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bomb shot from the gun: it flies on an arc, explodes on the dragon part it meets (tags
/// "dragon_head", "dragon_body", "dragon_tail") or misses when its time is up, and tells the map.
/// Bombs of one cluster share their HitData and group id (m_FirstClick marks them).
/// </summary>
public class BombHandler : MonoBehaviour
{
	/// <summary>
	/// Speed per unit of launch force, and the pull that bends the arc.
	/// </summary>
	const float ForceToSpeed = 0.01f;
	static readonly Vector3 Gravity = new Vector3(0f, -300f, 0f);
	/// <summary>
	/// Time between the points Trajectory gives.
	/// </summary>
	const float TrajectoryStep = 0.1f;

	[SerializeField]
	private float m_LifeTime = 3f;

	internal HitData m_Bomb;
	internal int m_id;
	internal int m_groudID;
	internal bool m_FirstClick;
	internal EHitTarget m_Target = EHitTarget.miss;
	/// <summary>
	/// The dragon part the bomb met; null after a miss.
	/// </summary>
	internal Transform startTransfrom;
	internal EventHandler m_OnDestroy;

	private Transform m_Map;
	private EGameType m_GameType;
	private Vector3 m_Velocity;
	private bool m_Exploded;

	/// <summary>
	/// Points of the arc of a bomb launched from start with that force, one per TrajectoryStep.
	/// </summary>
	internal static List<Vector3> Trajectory(int count, Vector3 start, Vector3 force)
	{
		List<Vector3> points = new List<Vector3>();
		for (int i = 1; i <= count; i++)
		{
			float t = i * TrajectoryStep;
			points.Add(start + force * ForceToSpeed * t + Gravity * (0.5f * t * t));
		}
		return points;
	}

	internal void Init(Transform map, Vector3 force, EGameType type)
	{
		m_Map = map;
		m_GameType = type;
		m_Velocity = force * ForceToSpeed;
		transform.parent = map;
		if (m_Bomb == null)
		{
			m_Bomb = new HitData();
		}
	}

	private void Update()
	{
		// Only a launched bomb (Init) flies; a template stays put.
		if (m_Exploded || m_Map == null)
		{
			return;
		}
		transform.localPosition += m_Velocity * Time.deltaTime;
		m_Velocity += Gravity * Time.deltaTime;
		m_LifeTime -= Time.deltaTime;
		if (m_LifeTime <= 0f)
		{
			Explode(EHitTarget.miss, null);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		switch (other.gameObject.tag)
		{
		case "dragon_head":
			Explode(EHitTarget.head, other.transform);
			break;
		case "dragon_body":
			Explode(EHitTarget.body, other.transform);
			break;
		case "dragon_tail":
			Explode(EHitTarget.tail, other.transform);
			break;
		}
	}

	/// <summary>
	/// On the dragon map the bomb is registered, a hit is counted, and the map hears of the end
	/// of the bomb; elsewhere only the end is told.
	/// </summary>
	private void Explode(EHitTarget target, Transform part)
	{
		if (m_Exploded)
		{
			return;
		}
		m_Exploded = true;
		m_Target = target;
		startTransfrom = part;
		if (m_GameType == EGameType.dragon && m_Map != null)
		{
			DragonMapHandler map = m_Map.GetComponent<DragonMapHandler>();
			map.ExplessionBoom(this);
			if (target != EHitTarget.miss)
			{
				map.SetDamage(this);
			}
		}
		if (m_OnDestroy != null)
		{
			m_OnDestroy(this, null);
		}
		Destroy(gameObject);
	}
}
