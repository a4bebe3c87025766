/// <summary>
/// Orders the drink at the given index of the bartender's list.
/// </summary>
internal class DrinkOrderPacket : Packet
{
	internal DrinkOrderPacket(int round)
	{
		m_form.AddParam("round", round);
	}

	internal override string GetAddUrl()
	{
		return "tavern/drink/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
