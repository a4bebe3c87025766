/// <summary>
/// Sets up the form from the given address through InitForm, then asks check_resources/ for the
/// init and link models, with an empty HS and no spinner.
/// </summary>
internal class CheckResourcesPacket : Packet
{
	internal CheckResourcesPacket(string lud)
	{
		Packet.InitForm(base.m_form, lud);
	}

	internal override string GetModelName()
	{
		return "init;link";
	}

	internal override string GetHS()
	{
		return string.Empty;
	}

	internal override string GetAddUrl()
	{
		return "check_resources/";
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}
}
