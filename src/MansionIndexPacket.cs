/// <summary>
/// Asks mansion/index/ for the userbuildings and mansion models without a spinner, sending the
/// given user id when one is passed.
/// </summary>
internal class MansionIndexPacket : Packet
{
	internal MansionIndexPacket(string user_id)
	{
		base.m_form.AddParam("id", user_id);
	}

	internal MansionIndexPacket()
	{
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetAddUrl()
	{
		return "mansion/index/";
	}

	internal override string GetModelName()
	{
		return "userbuildings;mansion";
	}
}
