/*
 * Row for one online guild member, filled by Init.
 */
using UnityEngine;

public class GuildTabLineOnlineHandler : MonoBehaviour
{
	internal int memberId = 0;
	internal string memberName = string.Empty;
	internal EGuildMemberStatus status;
	public UILabel labelName;
	public UISprite statusSprite;

	/// <summary>
	/// Needs labelName and statusSprite assigned. The icon is hidden by disabling the sprite, not
	/// its object, and other statuses leave the sprite unchanged.
	/// </summary>
	public void Init(int id, string name, EGuildMemberStatus status)
	{
		this.memberId = id;
		this.memberName = name;
		this.status = status;
		this.labelName.text = name;

		switch (status)
		{
			case EGuildMemberStatus.member:
				this.statusSprite.enabled = false;
				break;
			case EGuildMemberStatus.leader:
				this.statusSprite.enabled = true;
				this.statusSprite.spriteName = "guild_ic_lead";
				break;
			case EGuildMemberStatus.viceleader:
				this.statusSprite.enabled = true;
				this.statusSprite.spriteName = "guild_ic_vice_lead_on";
				break;
		}		   
	}

	private void OnItemClick()
	{
	}
}
