/*
 * Posts a feedback message with the client version to feedback/post_message/; its model names are
 * current_user and user, joined by a semicolon.
 */
using UnityEngine;

class FeedbackPostPacket : Packet
{
	internal FeedbackPostPacket(string message)
	{
		m_form.AddParam("message", message);
		m_form.AddParam("client_version", ServerHandler.clientVersion);
	}

	internal override string GetAddUrl()
	{
		return "feedback/post_message/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
