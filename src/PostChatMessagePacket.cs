/*
 * Posts a chat message with page, recipient id and name, and text. only_post and private are sent
 * as 1 when true and are left out otherwise.
 */
using UnityEngine;

class PostChatMessagePacket : Packet
{
	internal PostChatMessagePacket(int id_to, string name_to, string message, int page, bool only_post, bool _private)
	{
		m_form.AddParam("page", page);
		if (only_post)
		{
			m_form.AddParam("only_post", 1);
		}
		m_form.AddParam("id_to", id_to);
		if (_private)
		{
			m_form.AddParam("private", 1);
		}
		m_form.AddParam("name_to", name_to);
		m_form.AddParam("message", message);
	}

	internal override string GetAddUrl()
	{
		return "chat/post_message/";
	}

	internal override string GetModelName()
	{
		return "chat_messages;user";
	}
}
