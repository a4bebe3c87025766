/// <summary>
/// Parameterless request that enables guild summoning, naming the guild model.
/// </summary>
internal class EnableGuildSummonPacket : Packet
{
	internal EnableGuildSummonPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "guild/enable_summon/";
	}

	internal override string GetModelName()
	{
		return "guild";
	}
}
