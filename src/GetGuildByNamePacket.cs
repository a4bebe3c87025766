/// <summary>
/// Looks up a guild by name through the get_guild endpoint.
/// </summary>
internal class GetGuildByNamePacket : Packet
{
	internal GetGuildByNamePacket(string name)
	{
		m_form.AddParam("name", name);
	}

	internal override string GetAddUrl()
	{
		return "guild/get_guild/";
	}

	internal override string GetModelName()
	{
		return "guild";
	}
}
