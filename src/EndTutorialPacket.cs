/*
 * Ends the tutorial on the client as soon as the packet is built. It clears the tutorial flags and
 * moves a progression step of 0 up to 1, then sends the current step to player/end_tutorial/.
 * Building the packet changes world state even if it is never sent.
 */
using UnityEngine;


internal class EndTutorialPacket : Packet
{
	internal EndTutorialPacket()
	{
		World.RemoveLoadedAssetKey("tutorial");
		World.IsTutorialShown = false;
		World.Instance.Character.InTutorial = false;
		if (World.Progression.GetStep() == 0u)
		{
			World.Progression.SetStep(1u);
		}

		m_form.AddParam("step", World.Progression.GetStep().ToString());
		if (World.UseDebugLog)
		{
			Debug.Log("------------------PacketEndTutorial CURR= " + World.Progression.GetStep());
		}

		return;
	}

	internal override string GetAddUrl()
	{
		return "player/end_tutorial/";
	}

	internal override string GetModelName()
	{
		return "current_user";
	}
}
