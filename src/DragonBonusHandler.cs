using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bonus the dragon dropped, flying from the dragon to its button. On arrival the purchase
/// request's handler collects it and the map hears that the flight is over.
/// </summary>
public class DragonBonusHandler : MonoBehaviour
{
	[SerializeField]
	private float m_FlyTime = 1f;

	private KeyValuePair<BuyActionData.BuyType, int> m_Bonus;
	private EventHandler m_Finished;
	private BuyRequest m_Request;

	internal void Init(Vector3 from, KeyValuePair<BuyActionData.BuyType, int> bonus, EventHandler finished, Vector3 to, BuyRequest request, Transform target)
	{
		m_Bonus = bonus;
		m_Finished = finished;
		m_Request = request;
		transform.localPosition = from;
		TweenPosition tween = TweenPosition.Begin(gameObject, m_FlyTime, to);
		tween.from = from;
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnArrived";
	}

	private void OnArrived()
	{
		if (m_Request.handler != null)
		{
			m_Request.handler(m_Request, null);
		}
		if (m_Finished != null)
		{
			m_Finished(m_Bonus, null);
		}
		Destroy(gameObject);
	}
}
