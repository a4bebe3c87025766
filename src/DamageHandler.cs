using UnityEngine;

/// <summary>
/// A damage number that drifts away and vanishes. The template stays put; its copies get their
/// direction, speed and life from the map and their text through "SetValue".
/// </summary>
public class DamageHandler : MonoBehaviour
{
	internal bool isTemplate = true;
	internal Vector3 m_Direction = Vector3.up;
	internal float m_SpeedCoeff = 100f;
	internal float m_TimeTolive = 1f;

	private void SetValue(string value)
	{
		GetComponentInChildren<UILabel>().text = value;
	}

	private void Update()
	{
		if (isTemplate)
		{
			return;
		}
		transform.localPosition += m_Direction * m_SpeedCoeff * Time.deltaTime;
		m_TimeTolive -= Time.deltaTime;
		if (m_TimeTolive <= 0f)
		{
			Destroy(gameObject);
		}
	}
}
