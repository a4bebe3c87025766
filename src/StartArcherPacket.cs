/// <summary>
/// Posts to fair/start_archer/ with no parameters, naming the current_user and user models.
/// </summary>
internal class StartArcherPacket : Packet
{
	internal StartArcherPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "fair/start_archer/";
	}

	internal override string GetModelName()
	{
		return "current_user;user;";
	}
}
