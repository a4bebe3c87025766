using UnityEngine;

/// <summary>
/// The dragon's flame: follows the dragon's animated body and lets its emitters burn while the
/// map says so ("OnEmmit" with "1" or "0").
/// </summary>
public class FlameCoreScript : MonoBehaviour
{
	private Transform m_Dragon;
	private Transform m_Body;

	internal void Init(Transform dragon, Transform body)
	{
		m_Dragon = dragon;
		m_Body = body;
	}

	private void LateUpdate()
	{
		if (m_Body != null)
		{
			transform.position = m_Body.position;
			transform.localScale = m_Dragon.localScale;
		}
	}

	private void OnEmmit(string on)
	{
		foreach (ParticleEmitter emitter in GetComponentsInChildren<ParticleEmitter>())
		{
			emitter.emit = on == "1";
		}
	}
}
