/// <summary>
/// Creates a guild, sending the name, description and flag as the name, desc and flag fields.
/// </summary>
internal class GuildCreatePacket : Packet
{
	internal GuildCreatePacket(string name, string descr, string flag)
	{
		m_form.AddParam("name", name);
		m_form.AddParam("desc", descr);
		m_form.AddParam("flag", flag);
	}

	internal override string GetAddUrl()
	{
		return "guild/create/";
	}

	internal override string GetModelName()
	{
		return "guild";
	}
}
