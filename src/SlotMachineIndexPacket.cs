/*
 * Requests gambling/slot_machine_index/ with no parameters and model name slot_machine.
 */
using UnityEngine;


internal class SlotMachineIndexPacket : Packet
{
	internal SlotMachineIndexPacket()
	{
		return;
	}

	internal override string GetAddUrl()
	{
		return "gambling/slot_machine_index/";
	}

	internal override string GetModelName()
	{
		return "slot_machine";
	}
}
