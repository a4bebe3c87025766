/*
 * Requests chat/get_old_messages/ for the given id, with old_messages and user as models.
 */
using UnityEngine;

class GetOldChatMessagesPacket : Packet
{
	internal GetOldChatMessagesPacket(int id)
	{
		m_form.AddParam("id", id);
	}

	internal override string GetAddUrl()
	{
		return "chat/get_old_messages/";
	}

	internal override string GetModelName()
	{
		return "old_messages;user";
	}
}
