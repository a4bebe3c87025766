/*
 * Requests a page of chat messages from chat/get_messages/, with the update type sent as
 * is_update. IsSendSpinner returns false for this request.
 */
using UnityEngine;

class GetChatMessagesPacket : Packet
{
	internal GetChatMessagesPacket(int _page, int _updateType)
	{
		m_form.AddParam("is_update", _updateType);
		m_form.AddParam("page", _page);
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetAddUrl()
	{
		return "chat/get_messages/";
	}

	internal override string GetModelName()
	{
		return "chat_messages;user";
	}
}
