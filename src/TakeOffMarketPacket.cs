internal class TakeOffMarketPacket : Packet
{
	internal TakeOffMarketPacket(string uid)
	{
		m_form.AddParam("id", uid);
	}

	internal override string GetAddUrl()
	{
		return "market/take_off/";
	}

	internal override string GetModelName()
	{
		return "current_user";
	}
}
