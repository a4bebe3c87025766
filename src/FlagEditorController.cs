using UnityEngine;

/// <summary>
/// The guild flag editor (GUIInterface/guild/GUIGuildFlagEditor). The flag screen opens it on the
/// flag of a guild being created (SetFlag) or of the player's own guild (SetEditedFlag). Each part
/// of the flag steps on with its button; Done keeps the design for the screen it came from and goes
/// back.
/// </summary>
public class FlagEditorController : MonoBehaviour
{
	/// <summary>
	/// The flag designed for a guild being created.
	/// </summary>
	internal static string editedFlag = string.Empty;

	/// <summary>
	/// The flag designed for the player's guild, until the server sends the guild's flag back.
	/// </summary>
	internal static string m_SavedFlagDesignId = string.Empty;

	public GuildFlag guildFlag;

	private bool m_ForNewGuild;

	private void SetFlag(string flag)
	{
		m_ForNewGuild = true;
		editedFlag = string.Empty;
		guildFlag.ApplyFlag(flag);
	}

	private void SetEditedFlag(string flag)
	{
		m_ForNewGuild = false;
		guildFlag.ApplyFlag(flag);
	}

	private void OnFormClick()
	{
		guildFlag.Form = guildFlag.Form % 8 + 1;
	}

	private void OnStyleClick()
	{
		guildFlag.ColorStyle = guildFlag.ColorStyle % 5 + 1;
	}

	private void OnLayer1Click()
	{
		guildFlag.ColorLayer1 = (guildFlag.ColorLayer1 + 1) % 16;
	}

	private void OnLayer2Click()
	{
		guildFlag.ColorLayer2 = (guildFlag.ColorLayer2 + 1) % 16;
	}

	private void OnLayer3Click()
	{
		guildFlag.ColorLayer3 = (guildFlag.ColorLayer3 + 1) % 16;
	}

	private void OnEmblemClick()
	{
		guildFlag.Emblem = guildFlag.Emblem % 24 + 1;
	}

	private void OnEmblemColorClick()
	{
		guildFlag.ColorEmblem = (guildFlag.ColorEmblem + 1) % 16;
	}

	private void OnRandomClick()
	{
		guildFlag.SetRandom();
	}

	private void OnDoneClick()
	{
		if (m_ForNewGuild)
		{
			editedFlag = guildFlag.FlagName;
		}
		else
		{
			m_SavedFlagDesignId = guildFlag.FlagName;
		}
		World.GoBackScreen();
	}
}
