/*
 * Requests dragon/index with no parameters and model name dragon, and asks for a spinner.
 */
using UnityEngine;


internal class DragonIndexPacket : Packet
{
	public DragonIndexPacket()
	{
		return;
	}

	internal override bool IsSendSpinner()
	{
		return true;
	}

	internal override string GetAddUrl()
	{
		return "dragon/index";
	}

	internal override string GetModelName()
	{
		return "dragon";
	}
}
