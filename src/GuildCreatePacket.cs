internal class GuildCreatePacket : Packet
{
	internal GuildCreatePacket(string name, string descr, string flag)
	{
		m_form.anx("name", name);
		m_form.anx("desc", descr);
		m_form.anx("flag", flag);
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
