/// <summary>
/// Posts to tavern/pay_for_ho_help/ without a spinner, naming the current_user and user models.
/// </summary>
internal class PayForHelpPacket : Packet
{
	internal PayForHelpPacket()
	{
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetAddUrl()
	{
		return "tavern/pay_for_ho_help/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
