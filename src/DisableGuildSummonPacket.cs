/// <summary>
/// Parameterless request that disables guild summoning, naming the guild model.
/// </summary>
internal class DisableGuildSummonPacket : Packet
{
	internal DisableGuildSummonPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "guild/disable_summon/";
	}

	internal override string GetModelName()
	{
		return "guild";
	}
}
