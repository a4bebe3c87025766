/// <summary>
/// Asks to join the guild with the given id, naming the user model.
/// </summary>
internal class SendGuildRequestPacket : Packet
{
	internal SendGuildRequestPacket(int guild_id)
	{
		m_form.AddParam("guild_id", guild_id);
	}

	internal override string GetAddUrl()
	{
		return "guild/send_guild_request/";
	}

	internal override string GetModelName()
	{
		return "user";
	}
}
