using UnityEngine;
using GUIJalrizo;

/// <summary>
/// One reel of the slot machine. While it plays it steps through its symbols; StopOnSlot lets it
/// run the given number of steps more, then it stops on the given symbol and calls back.
/// </summary>
public class SlotBarabanHandler : MonoBehaviour
{
	public UISprite symbol;
	public string symbolPrefix = "slot_";
	public int slotCount = 9;
	public float stepTime = 0.05f;

	internal bool isPlaying;

	private int m_Current = 1;
	private int m_Target;
	private int m_StepsLeft = -1;
	private float m_StepTimer;
	private ElementBase.ClickEventDelegate m_OnStop;

	internal void Play()
	{
		isPlaying = true;
		m_StepsLeft = -1;
		m_StepTimer = 0f;
	}

	internal void StopOnSlot(int slot, int steps, ElementBase.ClickEventDelegate onStop)
	{
		m_Target = slot;
		m_StepsLeft = steps;
		m_OnStop = onStop;
	}

	private void Update()
	{
		if (!isPlaying)
		{
			return;
		}
		m_StepTimer += Time.deltaTime;
		while (isPlaying && m_StepTimer >= stepTime)
		{
			m_StepTimer -= stepTime;
			Step();
		}
	}

	private void Step()
	{
		m_Current = m_Current % slotCount + 1;
		if (m_StepsLeft > 0)
		{
			m_StepsLeft--;
			if (m_StepsLeft == 0)
			{
				m_Current = m_Target;
				isPlaying = false;
			}
		}
		symbol.spriteName = symbolPrefix + m_Current;
		if (!isPlaying && m_OnStop != null)
		{
			m_OnStop(this, null);
		}
	}
}
