using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The thimbles game (GUIInterface/MiniGames/Shell/GUIShell). Opening it asks the server for the
/// game ("bet": the stake in gold); Start pays the stake and shuffles the three shells; then the
/// player picks a shell and the server says whether the ball was under it.
/// </summary>
public class GUIShellHandler : MonoBehaviour
{
	internal static bool isActive;

	public Transform[] shells;
	public Transform ball;
	public UILabel labelBet;
	public UIButton buttonStart;
	public float shuffleTime = 2f;

	private int m_Bet;
	private bool m_CanPick;

	private void Awake()
	{
		isActive = true;
	}

	private void Start()
	{
		buttonStart.isEnabled = false;
		ball.gameObject.SetActiveRecursively(false);
		ServerHandler.QueuePacketWithCallback(new ThimblesInitPacket(), new EventHandler(OnInit));
	}

	private void OnDestroy()
	{
		isActive = false;
	}

	private void OnInit(object sender, EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		m_Bet = Convert.ToInt32(((Dictionary<string, object>)sender)["bet"]);
		labelBet.text = "[i:i_gold] " + m_Bet;
		buttonStart.isEnabled = true;
	}

	private void OnStartClick()
	{
		buttonStart.isEnabled = false;
		ball.gameObject.SetActiveRecursively(false);
		ServerHandler.QueuePacketWithCallback(new ThimblesStartPacket(m_Bet), new EventHandler(OnStarted));
	}

	/// <summary>
	/// The stake is taken: the shells swap places while they shuffle, then one can be picked.
	/// </summary>
	private void OnStarted(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}
		if (sender == null || sender is ServerErrorResponse)
		{
			buttonStart.isEnabled = true;
			// Too little gold for the stake: the not-enough dialog of the fair's other bets.
			if (sender != null && ((ServerErrorResponse)sender).ErrorType == ERROR_TYPE.BOW_NOT_ENOUGH_FUNDS)
			{
				Dlg.ShowDialogWindowNGUI(S.NOT_ENOUGH_MONEY);
			}
			return;
		}
		int a = UnityEngine.Random.Range(0, shells.Length);
		int b = (a + UnityEngine.Random.Range(1, shells.Length)) % shells.Length;
		Vector3 posA = shells[a].localPosition;
		TweenPosition.Begin(shells[a].gameObject, shuffleTime, shells[b].localPosition);
		TweenPosition tween = TweenPosition.Begin(shells[b].gameObject, shuffleTime, posA);
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnShuffled";
	}

	private void OnShuffled()
	{
		m_CanPick = true;
	}

	private void OnShell1Click()
	{
		PickShell(0);
	}

	private void OnShell2Click()
	{
		PickShell(1);
	}

	private void OnShell3Click()
	{
		PickShell(2);
	}

	private void PickShell(int index)
	{
		if (!m_CanPick)
		{
			return;
		}
		m_CanPick = false;
		ball.localPosition = shells[index].localPosition;
		ServerHandler.QueuePacketWithCallback(new PlayThimblesPacket(index + 1), new EventHandler(OnPlayed));
	}

	/// <summary>
	/// A win shows the ball under the picked shell; a loss leaves it empty.
	/// </summary>
	private void OnPlayed(object sender, EventArgs e)
	{
		if (this == null)
		{
			return;
		}
		bool win = sender is bool && (bool)sender;
		ball.gameObject.SetActiveRecursively(win);
		World.PlayFx(win ? "cash" : "ui_negative");
		buttonStart.isEnabled = true;
	}
}
