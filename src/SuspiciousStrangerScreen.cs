/*
 * Opens the tavern stranger dialog. If a quest timer is running, Init goes to the quest screen
 * with a new ScreenState instead and creates no dialog.
 */
using UnityEngine;

class SuspiciousStrangerScreen : ScreenBase
{
	public SuspiciousStrangerScreen()
	{
	}

	internal override bool IsSendBlank()
	{
		return false;
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.suspicious_stranger;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		if (World.Instance.TimerServiceInstance.IsTimerRunning(ETimer.quest_timer))
		{
			World.GoToScreenWithData(EScreenID.quest, new ScreenState());
			return;
		}
		m_ScreenGameObject = World.CreateDialog("GUIInterface/GUITavernStranger", ScreenOptions.SuspiciousStranger(), false);
	}
}
