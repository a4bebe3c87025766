using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Busy spinners kept by key: each caller turns its own key on while it waits and off again, and a
/// key that is on locks the event of that name.
/// </summary>
public class SpinnerHandler : MonoBehaviour
{
	private List<string> m_Keys = new List<string>();

	internal void SetState(string key, bool on)
	{
		if (on)
		{
			if (!m_Keys.Contains(key))
			{
				m_Keys.Add(key);
			}
		}
		else
		{
			m_Keys.Remove(key);
		}
	}

	internal bool IsEventLocked(string key)
	{
		return m_Keys.Contains(key);
	}
}
