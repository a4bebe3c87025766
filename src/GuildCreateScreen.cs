using System.Collections.Generic;

internal partial class GuildCreateScreen : ScreenBase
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
			return EScreenID.guild;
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
		if (World.fxa().caz() == 0)
		{
			World.SendHudState(HudMode.back);
			m_ScreenGameObject = World.CreateDialog("GUIInterface/guild/GUIGuildCreate", ScreenOptions.aeu(), false);
			GuildCreateHandler component = m_ScreenGameObject.GetComponent<GuildCreateHandler>();
			component.guildCreatedHandler = apy;
			if (state != null && state is Dictionary<string, string>)
			{
				component.savedInputs = (Dictionary<string, string>)state;
			}
		}
		else
		{
			World.SendHudState(HudMode.back_chat);
			m_ScreenGameObject = World.CreateDialog("GUIInterface/guild/GUIGuild", ScreenOptions.aeq(), false);
		}
	}
}
