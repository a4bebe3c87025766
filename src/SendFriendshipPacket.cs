/// <summary>
/// Sends a friendship request by id, or by name when the id is -1 in either its int or string form.
/// </summary>
internal class SendFriendshipPacket : Packet
{
	internal SendFriendshipPacket(int id, string name)
	{
		if (id == -1)
		{
			m_form.AddParam("to_name", name);
		}
		else
		{
			m_form.AddParam("to", id);
		}
	}

	internal SendFriendshipPacket(string id, string name)
	{
		if (id == "-1")
		{
			m_form.AddParam("to_name", name);
		}
		else
		{
			m_form.AddParam("to", id);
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
