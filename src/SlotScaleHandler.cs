using UnityEngine;

/// <summary>
/// A dragon-battle bonus slot that swells and settles back when a bought or collected bonus lands
/// in it.
/// </summary>
public class SlotScaleHandler : MonoBehaviour
{
	public float pulseScale = 1.3f;
	public float pulseTime = 0.3f;

	private Vector3 m_BaseScale;

	private void Awake()
	{
		m_BaseScale = transform.localScale;
	}

	internal void DoScale(BuyRequest action)
	{
		TweenScale tween = TweenScale.Begin(gameObject, pulseTime, m_BaseScale);
		tween.from = m_BaseScale * pulseScale;
		tween.method = UITweener.Method.EaseOut;
	}
}
