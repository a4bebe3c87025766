/*
 * Shows the character's timer label and a per-frame countdown, raising the static OnClose event
 * and destroying the pane once the timer details are null or empty.
 */
using System;

using UnityEngine;

public class HeroActivityPaneHandler : MonoBehaviour
{
	[SerializeField]
	UILabel m_Reason;

	[SerializeField]
	UILabel m_Timer;

	internal static EventHandler OnClose;

	void Start()
	{
		if (m_Reason == null)
		{
			return;
		}

		if (World.GetCharacter() == null)
		{
			return;
		}

		m_Reason.text = World.GetCharacter().GetTimerLabel();
	}

	void Update()
	{
		string time = World.GetCharacter().GetTimerDetails();
		if (string.IsNullOrEmpty(time))
		{
			if (OnClose != null)
			{
				OnClose(null, null);
			}
			Destroy(gameObject);
		}
		else
		{
			m_Timer.text = "[feb7b5]"+time;
		}
	}
}
