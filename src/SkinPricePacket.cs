/*
 * Requests player/change_skin_price/ with no parameters and model name price.
 */
using UnityEngine;


internal class SkinPricePacket : Packet
{
	internal SkinPricePacket()
	{
		return;
	}

	internal override string GetAddUrl()
	{
		return "player/change_skin_price/";
	}

	internal override string GetModelName()
	{
		return "price";
	}
}
