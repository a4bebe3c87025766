/// <summary>
/// Sends an item's Uid and Key as id and key, with an empty path.
/// </summary>
internal class ItemKeyPacket : Packet
{
	internal ItemKeyPacket(Item item)
	{
		m_form.AddParam("id", item.Uid);
		m_form.AddParam("key", item.Key);
		return;
	}

	internal override string GetAddUrl()
	{
		return string.Empty;
	}
}
