/// <summary>
/// Asks for the player's invite url.
/// </summary>
internal class InviteRequestPacket : Packet
{
	internal InviteRequestPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "dealer/invite/";
	}

	internal override string GetModelName()
	{
		return "invite_url";
	}
}
