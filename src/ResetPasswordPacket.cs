/// <summary>
/// Requests a password reset for a mail address, naming the sent model.
/// </summary>
internal class ResetPasswordPacket : Packet
{
	internal ResetPasswordPacket(string mail)
	{
		m_form.AddParam("mail", mail);
	}

	internal override string GetAddUrl()
	{
		return "player/reset_password/";
	}

	internal override string GetModelName()
	{
		return "sent";
	}
}
