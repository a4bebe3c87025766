/// <summary>
/// Asks player/statistics/ for the user_statistic model with no parameters.
/// </summary>
internal class StatisticsPacket : Packet
{
	internal StatisticsPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "player/statistics/";
	}

	internal override string GetModelName()
	{
		return "user_statistic";
	}
}
