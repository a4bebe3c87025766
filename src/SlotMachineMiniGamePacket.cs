/*
 * Requests gambling/slot_machine_mini_game/ without a spinner, with model names
 * slot_machine_mini_game and user.
 */
using UnityEngine;


internal class SlotMachineMiniGamePacket : Packet
{
	internal SlotMachineMiniGamePacket()
	{
		return;
	}

	internal override string GetAddUrl()
	{
		return "gambling/slot_machine_mini_game/";
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetModelName()
	{
		return "slot_machine_mini_game;user";
	}
}
