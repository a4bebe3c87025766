/// <summary>
/// Requests one page of guild join requests, naming the guild_requests model.
/// </summary>
internal class GuildRequestListPacket : Packet
{
	internal GuildRequestListPacket(int page)
	{
		m_form.AddParam("page", page);
	}

	internal override string GetAddUrl()
	{
		return "guild/request_list/";
	}

	internal override string GetModelName()
	{
		return "guild_requests";
	}
}
