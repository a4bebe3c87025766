/// <summary>
/// Parameterless request for guild upgrade data, naming the guild model.
/// </summary>
internal class GetGuildUpgradeDataPacket : Packet
{
	internal GetGuildUpgradeDataPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "guild/get_upgrade_data/";
	}

	internal override string GetModelName()
	{
		return "guild";
	}
}
