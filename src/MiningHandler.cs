using System;
using UnityEngine;

/// <summary>
/// The shroom mine screen (GUIInterface/GUIMine) while mining runs: it refreshes the mining timer
/// from the server, shows the time left, and cancels the mining on request. The result comes as an
/// event when the time is up.
/// </summary>
public class MiningHandler : MonoBehaviour
{
	public UILabel labelTimer;

	private void Start()
	{
		ServerHandler.QueuePacket(new ShroomsTimerPacket());
	}

	private void Update()
	{
		labelTimer.text = World.Instance.TimerServiceInstance.GetRemainingTimeText(ETimer.shrooms_cave_timer);
	}

	private void OnCancelClick()
	{
		ServerHandler.QueuePacketWithCallback(new CancelShroomsCavePacket(true), new EventHandler(OnMiningCancelled));
	}

	private void OnMiningCancelled(object sender, EventArgs e)
	{
		// The reply's player update calls back with no sender; a refusal comes as an error.
		if (this == null || sender is ServerErrorResponse)
		{
			return;
		}
		World.Instance.TimerServiceInstance.RemoveTimer(ETimer.shrooms_cave_timer);
		World.GetHudHandler().RemoveNotification(ENotificationType.mining);
		World.PopScreenIfTop(EScreenID.cave);
		World.GoBackScreen();
	}
}
