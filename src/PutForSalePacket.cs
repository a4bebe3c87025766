/// <summary>
/// Lists an item for sale; money1 is sent when positive, money2 only otherwise, and neither when
/// both are zero or less.
/// </summary>
internal class PutForSalePacket : Packet
{
	internal PutForSalePacket(string id, int money1, int money2)
	{
		m_form.AddParam("id", id);
		if (money1 > 0)
		{
			m_form.AddParam("money1", money1);
		}
		else if (money2 > 0)
		{
			m_form.AddParam("money2", money2);
		}
	}

	internal override string GetAddUrl()
	{
		return "market/put_for_sale/";
	}

	internal override string GetModelName()
	{
		return "user_item";
	}
}
