/*
 * Info board screen whose overrides turn off the transition, the help button and IsSendBlank. Init
 * sets the HUD to back and creates the GUIInfoBoard view, which OnDestroy destroys.
 */
using System;
using UnityEngine;

class InfoBoardScreen : ScreenBase
{
	public InfoBoardScreen()
	{
	}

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

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.inf_board;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		m_ScreenGameObject = World.CreateDialog("GUIInterface/GUIInfoBoard", ScreenOptions.InfoBoard(), false);
	}

	protected override void OnDestroy()
	{
		UnityEngine.Object.Destroy(m_ScreenGameObject);
	}
}
