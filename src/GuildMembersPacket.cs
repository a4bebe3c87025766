/*
 * Asks guild/members/ for the members of the guild with the given id.
 */
using UnityEngine;


internal class GuildMembersPacket : Packet
{
	internal GuildMembersPacket(int id)
	{
		m_form.AddParam("id", id);
		return;
	}

	internal override string GetAddUrl()
	{
		return "guild/members/";
	}

	internal override string GetModelName()
	{
		return "guild_members";
	}
}
