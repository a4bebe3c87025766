/*
 * Buys a market item by id as an owner request, naming the current_user model.
 */
using UnityEngine;

internal class BuyMarketItemPacket : Packet
{
	internal BuyMarketItemPacket(string id)
	{
		m_form.AddParam("id", id);
	}

	internal override bool IsOwner()
	{
		return true;
	}

	internal override string GetAddUrl()
	{
		return "market/buy/";
	}

	internal override string GetModelName()
	{
		return "current_user";
	}
}
