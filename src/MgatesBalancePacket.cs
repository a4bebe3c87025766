/// <summary>
/// Requests dealer/mgates_balance/ with no parameters and model name arm.
/// </summary>
internal class MgatesBalancePacket : Packet
{
	internal MgatesBalancePacket()
	{
		return;
	}

	internal override string GetAddUrl()
	{
		return "dealer/mgates_balance/";
	}

	internal override string GetModelName()
	{
		return "arm";
	}
}
