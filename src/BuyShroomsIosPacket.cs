/*
 * Request to dealer/buy_shrooms_ios/ that carries the receipt string as form field data, with
 * current_user as its model.
 */
using UnityEngine;

class BuyShroomsIosPacket : Packet
{
	internal BuyShroomsIosPacket(string receipt)
	{
		m_form.AddParam("data", receipt);
	}

	internal override string GetAddUrl()
	{
		return "dealer/buy_shrooms_ios/";
	}

	internal override string GetModelName()
	{
		return "current_user";
	}
}
