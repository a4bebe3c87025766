/// <summary>
/// Requests player/info/ with no parameters and no model name of its own.
/// </summary>
internal class PlayerInfoPacket : Packet
{
	internal PlayerInfoPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "player/info/";
	}
}
