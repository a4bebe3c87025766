/*
 * Requests gambling/slot_machine_finish/ with no parameters, with model names current_user and
 * user.
 */
using UnityEngine;


internal class SlotMachineFinishPacket : Packet
{
	internal SlotMachineFinishPacket()
	{
		return;
	}

	internal override string GetAddUrl()
	{
		return "gambling/slot_machine_finish/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
