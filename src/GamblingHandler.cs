using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The slot machine's double-or-nothing game. After a win it opens over the reels; the player has
/// a few seconds to gamble the payout, and the server decides whether it doubles or is lost. When
/// the time runs out the payout is collected.
/// </summary>
public class GamblingHandler : MonoBehaviour
{
	public SlotMashineHandler slotMashine;
	public Transform gamblingPanel;
	public UILabel labelTimer;
	public UILabel labelMultiplier;
	public float gamblingTime = 5f;

	/// <summary>
	/// The looping sound of the current round, chosen by the winning combination.
	/// </summary>
	internal string curentgambligMusic = string.Empty;

	private bool m_IsOpen;
	private bool m_SoundPlaying;
	private float m_TimeLeft;
	private int m_Doubles;

	private void Start()
	{
		if (!m_IsOpen)
		{
			gamblingPanel.gameObject.SetActiveRecursively(false);
		}
	}

	internal void OpenMiniGame()
	{
		gamblingPanel.gameObject.SetActiveRecursively(true);
		labelMultiplier.text = "x" + (1 << (m_Doubles + 1));
		m_TimeLeft = gamblingTime;
		m_IsOpen = true;
		if (!m_SoundPlaying)
		{
			m_SoundPlaying = true;
			World.PlayFxCicle(curentgambligMusic);
		}
	}

	internal void CloseMiniGame()
	{
		m_IsOpen = false;
		gamblingPanel.gameObject.SetActiveRecursively(false);
	}

	internal void ResetGamblingToZero()
	{
		m_Doubles = 0;
	}

	internal void DestroyDoubleSound()
	{
		m_SoundPlaying = false;
		GameObject fx = GameObject.Find("FX: " + curentgambligMusic);
		if (fx != null)
		{
			Destroy(fx);
		}
	}

	private void Update()
	{
		if (!m_IsOpen)
		{
			return;
		}
		m_TimeLeft -= Time.deltaTime;
		labelTimer.text = Mathf.CeilToInt(Mathf.Max(m_TimeLeft, 0f)).ToString();
		if (m_TimeLeft <= 0f)
		{
			slotMashine.EndGamblingByTimer();
		}
	}

	private void OnGambleClick()
	{
		if (!m_IsOpen)
		{
			return;
		}
		m_IsOpen = false;
		ServerHandler.QueuePacketWithCallback(new SlotMachineMiniGamePacket(), new EventHandler(OnGambleResult));
	}

	/// <summary>
	/// The reply's "win" tells a doubled payout from a lost one.
	/// </summary>
	private void OnGambleResult(object sender, EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		Dictionary<string, object> result = (Dictionary<string, object>)sender;
		if ((bool)result["win"])
		{
			m_Doubles++;
			slotMashine.WinGambling();
		}
		else
		{
			slotMashine.LooseGambling();
		}
	}
}
