/// <summary>
/// The idle ping: an empty request whose reply brings the player's changed state and any new
/// events.
/// </summary>
internal class BlankPacket : Packet
{
	internal BlankPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "player/blank/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}

	/// <summary>
	/// A ping that changes nothing still ends its callback.
	/// </summary>
	internal override bool EventCallAllways()
	{
		return true;
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}
}
