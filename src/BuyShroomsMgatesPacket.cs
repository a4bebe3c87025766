/*
 * Parameterless request to the buy_shrooms_mgates endpoint, keeping the base model name.
 */
using UnityEngine;

internal class BuyShroomsMgatesPacket : Packet
{
	internal BuyShroomsMgatesPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "buy_shrooms_mgates/";
	}
}
