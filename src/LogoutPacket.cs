/*
 * Request to player/logout/ with no form fields; Dispose does nothing.
 */
using UnityEngine;

class LogoutPacket : Packet
{
	internal LogoutPacket()
	{
	}

	public void Dispose()
	{
	}

	internal override string GetAddUrl()
	{
		return "player/logout/";
	}
}
