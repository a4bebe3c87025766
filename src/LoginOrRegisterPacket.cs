/// <summary>
/// Sends a mail address, plus the password passed through World.ComputeMd5Hash when not empty, to
/// the login-or-register endpoint.
/// </summary>
internal class LoginOrRegisterPacket : Packet
{
	internal LoginOrRegisterPacket(string mail, string pass, bool force)
	{
		m_form.AddParam("mail", mail);
		if (pass != string.Empty)
		{
			string value = World.ComputeMd5Hash(pass);
			m_form.AddParam("password", value);
		}
	}

	internal override string GetAddUrl()
	{
		return "player/login_or_register_mail/";
	}

	internal override string GetModelName()
	{
		return "current_user";
	}
}
