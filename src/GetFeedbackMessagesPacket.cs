/*
 * Requests feedback/get_messages/ with no form fields; its models are feedback and user.
 */
using UnityEngine;

class GetFeedbackMessagesPacket : Packet
{
	internal GetFeedbackMessagesPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "feedback/get_messages/";
	}

	internal override string GetModelName()
	{
		return "feedback;user";
	}
}
