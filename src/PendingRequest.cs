/*
 * Pairs a message, empty by default, with a pending packet.
 */
using UnityEngine;

class PendingRequest
{
	internal string message;

	internal Packet pendingPacket;

	public PendingRequest()
	{
		this.message = string.Empty;
	}
}
