/// <summary>
/// Fetches a guild from get_guild by id, or without an id when built parameterless.
/// </summary>
internal class GetGuildPacket : Packet
{
	internal GetGuildPacket(int id)
	{
		m_form.AddParam("id", id);
	}

	internal GetGuildPacket()
	{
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
