/*
 * Requests player/items/ for the current_user model, with IsSendSpinner returning false.
 */
using UnityEngine;

class PlayerItemsPacket : Packet
{
	internal PlayerItemsPacket()
	{
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetAddUrl()
	{
		return "player/items/";
	}

	internal override string GetModelName()
	{
		return "current_user";
	}
}
