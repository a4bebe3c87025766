/*
 * Starts a slot machine spin with two stakes. A stake of zero is left out of the form, so 0 and 5
 * send only money2. EventCallAllways returns true, and no spinner is asked for.
 */
using UnityEngine;


internal class SlotMachineStartPacket : Packet
{
	internal SlotMachineStartPacket(int money1, int money2)
	{
		if (money1 != 0)
		{
			m_form.AddParam("money1", money1);
		}

		if (money2 != 0)
		{
			m_form.AddParam("money2", money2);
		}

		return;
	}

	internal override bool EventCallAllways()
	{
		return true;
	}

	internal override string GetAddUrl()
	{
		return "gambling/start_slot_machine/";
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetModelName()
	{
		return "slot_machine_result";
	}
}
