/*
 * Opens the online users dialog with the HUD in back mode. The screen has no transition and no
 * help button, returns false from IsSendBlank and CanSetScreen, and starts no tutorial step.
 */
using UnityEngine;

internal class OnlineScreen : ScreenBase
{
	internal override bool IsUseTransition
	{
		get
		{
			return false;
		}
	}

	protected override bool IsContainsHelpBtn()
	{
		return false;
	}

	internal override bool IsSendBlank()
	{
		return false;
	}

	internal override bool CanSetScreen()
	{
		return false;
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIOnline", ScreenOptions.Online(), false);
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.online;
		}
	}
}
