/// <summary>
/// Submits the invite code of the player who invited this one.
/// </summary>
internal class InviteCodePacket : Packet
{
	internal InviteCodePacket(string invite)
	{
		m_form.AddParam("invite", invite);
	}

	internal override string GetAddUrl()
	{
		return "dealer/invite_code/";
	}

	internal override string GetModelName()
	{
		return "referer";
	}
}
