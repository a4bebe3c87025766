/// <summary>
/// Sends a guild request id to the guild accept endpoint, naming the guild model.
/// </summary>
internal class AcceptGuildRequestPacket : Packet
{
	internal AcceptGuildRequestPacket(int id)
	{
		m_form.AddParam("id", id);
	}

	internal override string GetAddUrl()
	{
		return "guild/accept_guild_request/";
	}

	internal override string GetModelName()
	{
		return "guild";
	}
}
