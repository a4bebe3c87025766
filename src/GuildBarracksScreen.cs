/*
 * Opens the guild barracks dialog with the HUD in back mode. The screen has no transition, has
 * help and back buttons, returns false from IsSendBlank and starts no tutorial step.
 */
using UnityEngine;

internal class GuildBarracksScreen : ScreenBase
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
		return true;
	}

	internal override bool IsSendBlank()
	{
		return false;
	}

	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.guild_barracks;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	protected override bool IsContainsBackBtn()
	{
		return true;
	}

	internal override void Init(object state)
	{
		World.SendHudState(HudMode.back);
		m_ScreenGameObject = World.CreateDialog("GUIInterface/guild/GUIBarracks", ScreenOptions.Barracks(), false);
	}
}
