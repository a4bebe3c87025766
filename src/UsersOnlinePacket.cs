/// <summary>
/// Requests one page of online users from the info board.
/// </summary>
internal class UsersOnlinePacket : Packet
{
	internal UsersOnlinePacket(int page)
	{
		m_form.AddParam("page", page);
	}

	internal override string GetAddUrl()
	{
		return "info_board/users_online/";
	}

	internal override string GetModelName()
	{
		return "online";
	}
}
