/*
 * Chooses its dialog by guild id. At 0 it shows the creation dialog, wiring the created handler
 * and any saved inputs; otherwise it shows the guild view in back_chat HUD mode. The screen has no
 * transition, has help and back buttons, and starts no tutorial step.
 */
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

	/// <summary>
	/// Once the guild exists the screen is built again, now as the guild view.
	/// </summary>
	private void OnGuildCreated(object sender, System.EventArgs e)
	{
		UnityEngine.Object.Destroy(m_ScreenGameObject);
		// Init gets null here, so no saved inputs carry over.
		Init(null);
	}

	internal override void Init(object state)
	{
		if (World.GetCharacter().GetGuildId() == 0)
		{
			World.SendHudState(HudMode.back);
			m_ScreenGameObject = World.CreateDialog("GUIInterface/guild/GUIGuildCreate", ScreenOptions.GuildCreate(), false);
			GuildCreateHandler component = m_ScreenGameObject.GetComponent<GuildCreateHandler>();
			component.guildCreatedHandler = OnGuildCreated;
			// Saved inputs pass on only when state is a string-to-string dictionary; null or any
			// other type is ignored.
			if (state != null && state is Dictionary<string, string>)
			{
				component.savedInputs = (Dictionary<string, string>)state;
			}
		}
		else
		{
			World.SendHudState(HudMode.back_chat);
			m_ScreenGameObject = World.CreateDialog("GUIInterface/guild/GUIGuild", ScreenOptions.Guild(), false);
		}
	}
}
