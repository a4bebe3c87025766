/*
 * List row for one guild. Start draws the flag and name from fields set beforehand, and the info
 * click opens a guild info dialog started with the row's guild id.
 */
using UnityEngine;

public class GuildTabLineHandler : MonoBehaviour
{
	internal int guildId = 0;
	internal string guildName = string.Empty;
	internal string flagName = string.Empty;
	public UILabel labelName;
	public GuildFlag guildFlad;

	void Start()
	{
		if (guildFlad != null)
			guildFlad.ApplyFlag(flagName);

		if (labelName != null)
			labelName.text = guildName;
	}

	private void OnInfoClick()
	{
		GameObject go = World.CreateDialogSnapped("GUIInterface/guild/GUIGuildInfo", ScreenOptions.GuildInfo(), true, true);
		if (go == null)
			return;

		GuildInfoHandler guildInfo = go.GetComponent<GuildInfoHandler>();
		if (guildInfo == null)
			return;

		guildInfo.Init(guildId);
	}
}
