/// <summary>
/// Exchanges the given amount of shrooms for gold at the dealer.
/// </summary>
internal class AddGoldPacket : Packet
{
	internal AddGoldPacket(int money2)
	{
		m_form.AddParam("money2", money2);
	}

	internal override string GetAddUrl()
	{
		return "dealer/add_gold/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
