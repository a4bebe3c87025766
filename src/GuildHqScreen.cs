/*
 * Opens the guild HQ window with the HUD in back mode, passing on saved inputs. The screen has no
 * transition, has help and back buttons, and starts no tutorial step.
 */
using System.Collections.Generic;
using UnityEngine;

internal class GuildHqScreen : ScreenBase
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
			return EScreenID.guild_hq;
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
		m_ScreenGameObject = World.CreateDialog("GUIInterface/guild/GUIGuildWindow", ScreenOptions.GuildWindow(), false);
		// Only a string-to-string dictionary is handed to GUIguildHqHandler; other states are
		// ignored.
		if (state != null && state is Dictionary<string, string>)
		{
			m_ScreenGameObject.GetComponent<GUIguildHqHandler>().savedInputs = (Dictionary<string, string>)state;
		}
	}
}
