/// <summary>
/// Asks tavern/current_quest/ for the current_quest model with no parameters.
/// </summary>
internal class CurrentQuestPacket : Packet
{
	internal CurrentQuestPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "tavern/current_quest/";
	}

	internal override string GetModelName()
	{
		return "current_quest";
	}
}
