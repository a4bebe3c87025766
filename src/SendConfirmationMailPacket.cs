/*
 * Request to player/send_confirmation_mail/ with no form fields; its models are current_user and
 * user.
 */
using UnityEngine;

class SendConfirmationMailPacket : Packet
{
	public SendConfirmationMailPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "player/send_confirmation_mail/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
