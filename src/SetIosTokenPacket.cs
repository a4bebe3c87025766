/*
 * Sends the given token to player/set_ios_token/ in the token field.
 */
using UnityEngine;

internal class SetIosTokenPacket : Packet
{
	internal SetIosTokenPacket(string token)
	{
		base.m_form.AddParam("token", token);
	}

	internal override string GetAddUrl()
	{
		return "player/set_ios_token/";
	}
}
