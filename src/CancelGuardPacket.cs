/// <summary>
/// Ends guard duty before its time is up.
/// </summary>
internal class CancelGuardPacket : Packet
{
	internal CancelGuardPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "guard/cancel/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
