internal class SendFriendshipPacket : Packet
{
	internal SendFriendshipPacket(int id, string name)
	{
		if (id == -1)
		{
			m_form.anx("to_name", name);
		}
		else
		{
			m_form.anx("to", id);
		}
	}

	internal SendFriendshipPacket(string id, string name)
	{
		if (id == "-1")
		{
			m_form.anx("to_name", name);
		}
		else
		{
			m_form.anx("to", id);
		}
	}

	internal override string GetAddUrl()
	{
		return "player/send_friendship/";
	}

	internal override string GetModelName()
	{
		return "current_user";
	}
}
