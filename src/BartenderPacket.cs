/*
 * Request with no parameters to tavern/bartender/, with model name bartender.
 */
using UnityEngine;


internal class BartenderPacket : Packet
{
	internal BartenderPacket()
	{
		return;
	}

	internal override string GetAddUrl()
	{
		return "tavern/bartender/";
	}

	internal override string GetModelName()
	{
		return "bartender";
	}
}
